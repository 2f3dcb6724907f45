/// <summary>
/// A store product: Key is the id after Application.identifier, Value what it gives.
/// </summary>
public class IapInfor
{
    public string Key;
    public int Value;
    public string Price;

    public IapInfor(string key, int value, string price)
    {
        Key = key;
        Value = value;
        Price = price;
    }
}
