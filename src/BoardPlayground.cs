/*
 * Sets up one player's board. Awake builds the hand spline from the inspector template and looks
 * up the child components by path. Initialize then feeds them per-player data: the user gets the
 * real deck and hand options, while the opponent gets a placeholder deck and the opponent hand
 * options. Awake must run before Initialize, because Initialize reads every property that Awake
 * fills.
 */
using UnityEngine;
using SynoNix;

public class BoardPlayground : MonoBehaviour
{
    public BoardCards BoardCards { get; private set; }
    public Deck Deck { get; private set; }
    public HandSpline HandSpline { get; private set; }

    public BoardFuryText FuryText { get; private set; }
    public BoardLifeText LifeText { get; private set; }
    public BoardManaText ManaText { get; private set; }

    //assigned in inspector
    public HandSpline HandSplineTemplate;


    //----------------

    private void Awake()
    {
        Transform handTransform = this.transform.Find( "HandSplineTransform" );

        // Each board gets its own copy of the template, so two boards never share one spline
        // instance.
        this.HandSpline = GameObject.Instantiate( HandSplineTemplate );

        this.HandSpline.SetParent( handTransform, true, true );

        BoardCards = GetChild<BoardCards>( "BoardCards" );
        // The path is nested, so the Deck component sits on a grandchild named Deck under a child
        // named Deck.
        Deck = GetChild<Deck>( "Deck/Deck" );

        FuryText = GetChild<BoardFuryText>( "FuryText" );
        LifeText = GetChild<BoardLifeText>( "LifeText" );
        ManaText = GetChild<BoardManaText>( "ManaText" );

    }

    public void Initialize(PLAYER_TYPE player_type, BattleData battle_data, PlayerLevelData player_level_data)
    {
        this.BoardCards.Initialize( player_type );

        if( player_type == PLAYER_TYPE.User )
        {
            this.Deck.Initialize( player_type, CARD_LOCATION.Deck, battle_data.PlayerDeckCardData, player_level_data.CompleteDeckOptions );
            this.Deck.Hand.Initialize( player_type, CARD_LOCATION.Hand, OptionsManager.Instance.CurrentOptions.HandOptions, this.HandSpline );
        }
        else
        {
            // Create a 60 card data. So we can use the same component later.
            DeckCardsData deck_data = ScriptableObject.CreateInstance<DeckCardsData>();
            int index = 0;
            CardData card_data = Resources.Load<CardData>( CardData.GetCardResourceName( "card_0" ) );
            for( index = 0; index < 60; ++index )
            {
                deck_data.Cards.Add( card_data );
            }

            this.Deck.Initialize( player_type, CARD_LOCATION.Deck, deck_data, player_level_data.CompleteDeckOptions );
            this.Deck.Hand.Initialize( player_type, CARD_LOCATION.Hand, OptionsManager.Instance.CurrentOptions.OpponentHandOptions, this.HandSpline );
        }

        this.HandSpline.Initialize(player_type );

        FuryText.Initialize(player_type);
        LifeText.Initialize(player_type);
        ManaText.Initialize(player_type);

    }

    // Getting board component...
    private T GetChild<T>(string name)
    {
        // Transform.Find returns null for a missing path, so a renamed child throws a
        // NullReferenceException here during Awake.
        return this.transform.Find( name ).GetComponent<T>();
    }
}
