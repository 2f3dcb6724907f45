/*
 * Runs a pool of particle effects under this object. Each effect plays at a point for one second
 * and is then switched off so a later call can reuse it. Free effects sit at the front of the
 * child list and running ones at the back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SKEffectManager : MonoBehaviour
{

    /// <summary>
    /// Set in Start to the most recent instance; InitEff callers reach the pool through it.
    /// </summary>
    internal static SKEffectManager Instance;

    void Start()
    {
        Instance = null;
        Instance = this;
    }

    internal void InitEff(GameObject prEff,Vector3 pos,Color color)
    {
        GameObject obj = null;
        if (transform.childCount > 0)
        {
            // Relies on the sibling order: inactive children come first, so the scan takes the
            // last one before the first active child and then stops.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!transform.GetChild(i).gameObject.activeSelf)
                {
                    obj = transform.GetChild(i).gameObject;
                }
                else
                    break;
            }
        }
        if (obj==null)
        {
            // No free child was found, so a fresh copy of the prefab joins the pool under this
            // transform.
            obj = Instantiate(prEff.gameObject);
            obj.name = prEff.name;
            obj.transform.SetParent(transform);
        }
        // Moved to the back while it plays, so later scans stop at it and don't pick it up.
        obj.transform.SetAsLastSibling();
        // The three-argument Color gives alpha 1, so the alpha of the color passed in is not used.
        obj.GetComponent<ParticleSystem>().startColor = new Color(color.r,color.g,color.b);
        obj.SetActive(true);
        obj.transform.position = pos;
        StartCoroutine(DisableEff(obj));
    }

    IEnumerator DisableEff(GameObject eff)
    {
        yield return new WaitForSeconds(1);
        eff.SetActive(false);
        // Moved back to the front so the next InitEff scan finds it among the free effects.
        eff.transform.SetAsFirstSibling();
    }
}
