/*
 * Hides the panel when its exit button is pressed or when a click lands on the panel object
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class SKPanelShop : MonoBehaviour, IPointerClickHandler
{
    public Button btnExit;
    void Start()
    {
        btnExit.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // A click on a child of the panel raycasts to that child, so the panel stays open.
        if (eventData.pointerCurrentRaycast.gameObject == this.gameObject)
        {
            gameObject.SetActive(false);
        }
    }
}
