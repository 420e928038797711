/*
 * Computes a minimum size for child layout elements as a fraction of this object's RectTransform
 * and applies it in Refresh. GetNewElementSize first zeroes sizeDelta, so the measured rect comes
 * from the anchors alone. It then divides each enabled axis by its divisor and subtracts its
 * inset; a disabled axis gives 0.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ElementSizeFitter : MonoBehaviour {
    [SerializeField]
    private bool _useVertical;
    [SerializeField]
    private bool _useHorizontal;
    [SerializeField]
    private float _horInset;
    [SerializeField]
    private float _vertInset;
    [SerializeField]
    private float _verDivideBy = 2f;
    [SerializeField]
    private float _horDivideBy = 2f;
 
    [Serializable]
    public class ElementSize {
        public float _sizeX;
        public float _sizeY;
    }

    public ElementSize GetNewElementSize() {
        ElementSize elementSize = new ElementSize();
        elementSize._sizeX = 0f;
        elementSize._sizeY = 0f;
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(0f, 0f);
        if (this._useVertical) {
            // e.g. a rect 400 high with a divisor of 2 and an inset of 10 gives 190.
            elementSize._sizeY = rectTransform.rect.size.y / this._verDivideBy - this._vertInset;
        }
        if (this._useHorizontal) {
            elementSize._sizeX = rectTransform.rect.size.x / this._horDivideBy - this._horInset;
        }
        return elementSize;
    }

    public void Refresh() {
        // GetComponentsInChildren also returns any LayoutElement on this object itself, and that
        // element gets the same sizes.
        LayoutElement[] layoutElements = GetComponentsInChildren<LayoutElement>();
        for (int i = 0; i < layoutElements.Length; i++) {
            LayoutElement layoutElement = layoutElements[i];
            layoutElement.minWidth = this.GetNewElementSize()._sizeX;
            layoutElement.minHeight = this.GetNewElementSize()._sizeY;
        }
    }
}
