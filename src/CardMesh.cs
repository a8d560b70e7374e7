/*
 * Base for card visuals: Awake finds the child CardBase renderer, and Initialize stores the card
 * before calling the InitializeInternal hook.
 */
using UnityEngine;

public abstract class CardMesh : MonoBehaviour
{
    protected CardMesh()
    {}

    public Card ParentCard { get; private set; }
    public MeshRenderer BaseCardMesh { get; private set; }

    public virtual void Awake()
    {
        BaseCardMesh = transform.Find("CardBase").GetComponent<MeshRenderer>();
    }

    public void Initialize(Card card)
    {
        ParentCard = card;

        InitializeInternal();
    }

    protected virtual void InitializeInternal()
    {}
}
