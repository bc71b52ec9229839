/*
 * Holds the per-item events that a MenuInteract fires: hover, click, less, more and hover exit.
 * Under mouse control, this component also moves that menu's selection onto this item when the
 * pointer enters it. MenuInteract reads Hovering so that a left click confirms only over the
 * selected item.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class HoverCode : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public MenuInteract MI;
    public UnityEvent UE_Hover;
    public UnityEvent UE_Click;
    public UnityEvent UE_Less;
    public UnityEvent UE_More;
    public UnityEvent UE_HoverExit;
    public bool Hovering;

    // Start is called before the first frame update
    private void Start()
    {
        // With no MenuInteract assigned, this uses the one on the root of this object's hierarchy.
        if (MI == null)
            MI = transform.root.GetComponent<MenuInteract>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Globals.CtrlType == "Mouse")
        {
            Hovering = true;
            // In multi-column menus, the column whose object name matches this item's parent
            // becomes active first, because SetIndicatorPos indexes into the active column.
            if (MI.ButtonsParent.Length > 1)
            {
                for (int i = 0; i < MI.ButtonsParent.Length; i++)
                {
                    if (transform.parent.name == MI.ButtonsParent[i].name)
                        MI.ButtonsCollumn = i;
                }
            }

            // An item nested under a parent tagged ButtonPlus uses the parent's sibling index as
            // its row.
            if (transform.parent.tag == "ButtonPlus")
                MI.SetIndicatorPos(transform.parent.GetSiblingIndex());
            else
                MI.SetIndicatorPos(transform.GetSiblingIndex());
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Only Hovering is cleared on exit; the selection stays where the pointer left it.
        Hovering = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }
}
