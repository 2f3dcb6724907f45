/*
 * Steps through tutorial pages whose titles and texts sit at matching indexes of Str1 and Str2.
 * Enabling shows page 0, each Skip click shows the next page, and the page hides once past the
 * last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TutorialScript : PageBase
{
    public List<string> Str1;
    public List<string> Str2;
    public Text TxtTitle;
    public Text TxtContent;
    public int Index = 0;
    public Button ButtonSkip;

    public override void Awake()
    {
        ButtonSkip.onClick.AddListener(() =>
        {
            if (Index >= Str1.Count)
            {
                HidePage();
                return;
            }
            TxtTitle.text = Str1[Index];
            TxtContent.text = Str2[Index];
            Index++;

        });
        base.Awake();
    }
    void OnEnable()
    {
        // Index ends at 1 so the first click shows page 1; with three pages, clicks show 1, then
        // 2, then hide. An empty Str1 throws here.
        Index = 0;
        TxtTitle.text = Str1[Index];
        TxtContent.text = Str2[Index];
        Index = 1;
    }
}
