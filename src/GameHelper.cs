using UnityEngine;

public static class GameHelper
{
    // The z angle that turns the transform's up toward the point.
    public static float GetAngle(Transform from, Vector2 target)
    {
        return Mathf.Atan2(target.y - from.position.y, target.x - from.position.x) * Mathf.Rad2Deg - 90;
    }
}
