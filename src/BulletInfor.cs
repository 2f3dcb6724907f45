/// <summary>
/// Serializable bullet data; GameData.BulletInfors keeps three of these, each starting at level 1.
/// </summary>
[System.Serializable]
public class BulletInfor
{
    public int BulletLevel = 1;
}
