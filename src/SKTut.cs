/*
 * Holds two Image references set in the Inspector, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class SKTut : MonoBehaviour
{
    public Image img1;
    public Image img2;
}
