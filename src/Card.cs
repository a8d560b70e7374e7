/*
 * Base MonoBehaviour for every card. It keeps the card data, owner, portrait textures and mana
 * behaviour, and rebuilds the visible mesh whenever Location changes. Moving to Board also calls
 * OnInvocationInternal, which subclasses use to pay costs. ReloadEventExecutors collects the event
 * behaviour and executor components on the object. PropagateEvent and the description methods read
 * those lists, so it must run before either is used.
 */
using System.Collections.Generic;
using System.Linq;
using SynoNix;
using UnityEngine;

[ExecuteInEditMode]
public abstract class Card : MonoBehaviour
{
    public delegate void OnLocationChangedDelegate(Card card, CARD_LOCATION location);

    public OnLocationChangedDelegate OnLocationChanged;

    public CardMeshHand CardMeshHandTemplate;


    private List<ICardEventBehaviour> eventBehaviours;
    private List<IExecuteOnEvent> executeOnEventTable;

    /// <summary>
    /// Location is written only through the property setter, so that every change goes through
    /// LocationUpdated.
    /// </summary>
    private CARD_LOCATION location;

    private TextureGenerator.CardTextures generatedTextures;


    public CardData CardData { get; private set; }

    public BoardCardBehaviourMana Mana { get; private set; }

    public abstract CardMeshVisibleFlags CardMeshVisibleFlag { get; }
    public abstract CARD_TYPE Type { get; }

    public PLAYER_TYPE Owner { get; set; }

    public CARD_LOCATION Location
    {
        get
        {
            return location;
        }

        set
        {
            // Assigning the current value does nothing, so the mesh is not rebuilt and invocation
            // does not fire a second time.
            if (location != value)
            {
                location = value;

                LocationUpdated();
            }
        }
    }

    public CardMeshFlat ActiveCardMesh { get; private set; }

    public Texture PortraitTexture { get; private set; }
    public Texture BackgroundPortraitTexture { get; private set; }

    public IEnumerable<ICardEventBehaviour> EventBehaviours
    {
        get
        {
            return eventBehaviours;
        }
    }

    public List<IExecuteOnEvent> GetExecuteTable()
    {
        return executeOnEventTable;
    }

    /// <summary>
    /// Textures set before a mesh exists are kept here, and LocationUpdated applies them once a
    /// mesh is created.
    /// </summary>
    public TextureGenerator.CardTextures GeneratedTextures
    {
        get
        {
            return generatedTextures;
        }

        set
        {
            generatedTextures = value;

            if (ActiveCardMesh != null)
            {
                ActiveCardMesh.AssignTexture(value);
            }
        }
    }

    public virtual void Awake()
    {
        Mana = GetComponent<BoardCardBehaviourMana>();
    }

    /// <summary>
    /// Because this is an iterator, the location check and its exception happen on the first
    /// MoveNext, not at the call. Each executor's routines are yielded in full before the next
    /// executor in the list starts.
    /// </summary>
    public IEnumerable<Routine> PropagateEvent(CardEventInstigatorType instigator_type, CardEventBehaviourType event_type, Card instigator_card)
    {
        if (Location != CARD_LOCATION.Board && Location != CARD_LOCATION.Location)
        {
            throw new System.InvalidOperationException("PropagateEvent called on a card not on the board.");
        }

        foreach (var execute_on_event in executeOnEventTable)
        {
            foreach (var routine in execute_on_event.Execute(instigator_type, event_type, instigator_card))
            {
                yield return routine;
            }
        }
    }

    public virtual void Initialize(CardData card_data)
    {
        CardData = card_data;
        SetPortraitTexture();

        Mana.SetData(card_data.ManaData);
        Mana.Initialize(this);
    }

    /// <summary>
    /// Behaviours are grouped by the event they react to. Each event type then gets one titled
    /// section that holds all of its descriptors.
    /// </summary>
    public virtual void FillDescriptionBuilder(CardDescriptionBuilder builder)
    {   
        var event_behaviours = new Dictionary<CardEventBehaviourType, List<ICardDescriptor>>();

        foreach (var behaviour in EventBehaviours)
        {
            List<ICardDescriptor> behaviours;

            if (!event_behaviours.TryGetValue(behaviour.GetEvent(), out behaviours))
            {
                behaviours = new List<ICardDescriptor>();
                event_behaviours.Add(behaviour.GetEvent(), behaviours);
            }

            behaviours.Add(behaviour);
        }

        foreach (var event_behaviour in event_behaviours)
        {
            builder.AppendEventBehaviours(event_behaviour.Key, event_behaviour.Value);
        }
    }

    public virtual void FillDescriptionHintTable(List<HintType> hint_table)
    {
        foreach (var behaviour in eventBehaviours)
        {
            behaviour.FillDescriptionHintTable(hint_table);
        }
    }

    public virtual void InitializeGeneratorCardMesh(TextureGeneratorCardMesh card_mesh)
    {
        if (card_mesh.transform.Find("AttackText") != null)
        {
            // The attack and health labels are shown only for types at or after Minion in the
            // CARD_TYPE enum order. ManaText must exist and is always shown.
            card_mesh.transform.Find("AttackText").gameObject.SetActive(Type >= CARD_TYPE.Minion);
        }

        if (card_mesh.transform.Find("HealthText") != null)
        {
            card_mesh.transform.Find("HealthText").gameObject.SetActive(Type >= CARD_TYPE.Minion);
        }

        card_mesh.transform.Find("ManaText").gameObject.SetActive(true);

        card_mesh.Initialize(this);
    }

    public virtual bool CanBeInvoked(ref string error_message)
    { return true; }

    public void ReloadEventExecutors()
    {
        // Both lists are replaced with the components attached right now, so call this again after
        // adding or removing behaviour components.
        eventBehaviours = GetComponents<ICardEventBehaviour>().ToList();

        if (eventBehaviours == null)
        {
            eventBehaviours = new List<ICardEventBehaviour>();
        }

        executeOnEventTable = GetComponents<IExecuteOnEvent>().ToList();

        if (executeOnEventTable == null)
        {
            executeOnEventTable = new List<IExecuteOnEvent>();
        }
    }

    protected virtual CardMeshFlat InstantiateCardMesh()
    {
        // InHand covers every location from Hand through PlayHand2.
        if (Location.InHand() == false)
        {
            throw new System.InvalidOperationException("Base class Card can only instantiate meshes for Hands");
        }

        return Instantiate(CardMeshHandTemplate);
    }

    protected virtual void OnInvocationInternal()
    { }

    /// <summary>
    /// The Location value skips everything: the current mesh stays and neither the callback nor
    /// invocation fires. For any other value the old mesh is destroyed, and a deck card gets no new
    /// one. On the board a new mesh has its rotation reset, and for the AI owner its first child is
    /// turned 180 degrees about Z. Listeners are notified before OnInvocationInternal runs.
    /// </summary>
    private void LocationUpdated()
    {
        if (Location == CARD_LOCATION.Location)
        {
            return;
        }

        if (ActiveCardMesh != null)
        {
            Destroy(ActiveCardMesh.gameObject);
        }

        if (!Location.InDeck())
        {
            ActiveCardMesh = InstantiateCardMesh();

            ActiveCardMesh.transform.parent = transform;
            ActiveCardMesh.transform.localPosition = Vector3.zero;

            if (Location == CARD_LOCATION.Board)
            {
                ActiveCardMesh.transform.localRotation = Quaternion.identity;

                if (Owner == PLAYER_TYPE.AI)
                {
                    ActiveCardMesh.transform.GetChild(0).localRotation *= Quaternion.Euler(0, 0, 180);
                }
            }

            ActiveCardMesh.Initialize(this);

            if (GeneratedTextures != null)
            {
                ActiveCardMesh.AssignTexture(GeneratedTextures);
            }
        }

        if (OnLocationChanged != null)
        {
            OnLocationChanged(this, Location);
        }

        if (Location == CARD_LOCATION.Board)
        {
            OnInvocationInternal();
        }
    }

    /// <summary>
    /// The portrait falls back from the data override to a Resources texture named after the card,
    /// then to the placeholder. The background is always loaded by name and stays null when no such
    /// texture exists.
    /// </summary>
    private void SetPortraitTexture()
    {
        PortraitTexture = CardData.PortraitTextureOverride;

        if (PortraitTexture == null)
        {
            PortraitTexture = Resources.Load("Textures/Cards/" + CardData.Name) as Texture;
        }

        if (PortraitTexture == null)
        {
            PortraitTexture = Resources.Load("Textures/Cards/portrait_placeholder") as Texture;
        }

        BackgroundPortraitTexture = Resources.Load("Textures/Cards/" + CardData.Name) as Texture;
    }
}
