/*
 * Component that only stores two public integers, selected and order, with no behaviour.
 */
using UnityEngine;

public class ParticleLayer : MonoBehaviour
{
    public int selected;
    public int order;
}
