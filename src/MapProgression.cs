/*
 * Keeps map progress in the save, where each zone and each of its events holds a MAP_ELEMENT_STATE
 * stored through SaveManager. Reset writes a fresh layout, and RefreshFromSave rebuilds the
 * in-memory zone table from states already saved. SetEventCompleted advances play by marking an
 * event and then unlocking the next event, or at a zone's end the next zone through
 * UnlockNextZone. Zones and events are found by scanning indices upward until a state reads None,
 * and percentages are cached by ComputeCompletionPercent.
 */
using System.Collections.Generic;
using SynoNix;
using UnityEngine;



public class MapProgressionZone
{
	public float   CompletionPercent = 0.0f;
	public bool    ItIsCompleted = false;
	public bool    ItIsFullyCompleted = false;

	public MapProgressionZone()
	{
	}

	/// <summary>
	/// Scores each event from the save, one point for Completed and two for FullyCompleted, then
	/// scales the sum against two points per event. For example, four events at Completed,
	/// Completed, FullyCompleted and Locked give 4 points, so 4 * 100 / 8 = 50; a zero score skips
	/// the division.
	/// </summary>
	public float   ComputeCompletionPercent( int zone_index )
	{
		int       completed_event_count = 0;
		int       full_completed_event_count = 0;
		int       event_index = 0;
		MAP_ELEMENT_STATE   state = MAP_ELEMENT_STATE.None;

		CompletionPercent = 0.0f;

		{
			state = MapProgression.GetEventState(zone_index, event_index );

			// The scan stops at the first index whose state reads None, so event_index ends as the
			// zone's event count.
			while (state != MAP_ELEMENT_STATE.None)
			{
				switch( state )
				{
					case MAP_ELEMENT_STATE.Completed:
					{
						completed_event_count++;
						CompletionPercent += 1.0f;
						break;
					}
					case MAP_ELEMENT_STATE.FullyCompleted:
					{
						completed_event_count++;
						full_completed_event_count++;
						CompletionPercent += 2.0f;
						break;
					}
				}

				event_index++;
				state = MapProgression.GetEventState( zone_index, event_index );
			}
		}


		if (CompletionPercent > 0.0f)
		{
			CompletionPercent = CompletionPercent * 100.0f / (2.0f * event_index);
		}

		// With no events both counts are zero, so an empty zone reads as completed and fully
		// completed.
		ItIsCompleted = (completed_event_count == event_index);
		ItIsFullyCompleted = (full_completed_event_count == event_index);

		return CompletionPercent;
	}
}

public class MapProgression
{
	/// <summary>
	/// One entry per zone, indexed by zone index, filled by Reset and RefreshFromSave.
	/// </summary>
	public static List<MapProgressionZone>    MapProgressionZoneTable = new List<MapProgressionZone>();
    public static float       MapProgressionPercent = 0.0f;
    /// <summary>
    /// Index of the furthest zone reached; SetEventCompleted checks it so a zone is not unlocked
    /// again.
    /// </summary>
    public static int         MapProgressionIndex = 0;

	/// <summary>
	/// Fixed layout used by Reset and CheckZoneFullCompletion, while other methods scan the save
	/// until a None state.
	/// </summary>
	private static int        EventPerZoneCount = 4;
	private static int        ZoneCount = 5;

	public static  MAP_ELEMENT_STATE     GetZoneState(int zone_index)
	{
		return (MAP_ELEMENT_STATE)SaveManager.Instance.GetSavedInt(SaveManager.GetZoneStateKey(zone_index));
	}

	/// <summary>
	/// Reads the cached table, not the save, so the result lags until ComputeCompletionPercent
	/// runs, and zone_index must be within the table.
	/// </summary>
	public static bool    IsZoneCompleted( int zone_index )
	{
		return MapProgression.MapProgressionZoneTable[zone_index].ItIsCompleted;
	}

	public static float    GetZoneCompletionPercent( int zone_index )
    {
        return MapProgression.MapProgressionZoneTable[zone_index].CompletionPercent;
    }

    public static bool      IsEventCompleted( int zone_index, int event_index )
    {
        MAP_ELEMENT_STATE state = (MAP_ELEMENT_STATE)SaveManager.Instance.GetSavedInt(SaveManager.GetEventStateKey(zone_index, event_index));

        return (state == MAP_ELEMENT_STATE.Completed) ||
               (state == MAP_ELEMENT_STATE.FullyCompleted);
    }

	public static MAP_ELEMENT_STATE      GetEventState( int zone_index, int event_index )
	{
		return (MAP_ELEMENT_STATE)SaveManager.Instance.GetSavedInt(SaveManager.GetEventStateKey(zone_index, event_index));
	}

    public static void      SetEventState(int zone_index, int event_index, MAP_ELEMENT_STATE event_state)
    {
		SaveManager.Instance.SaveValue(SaveManager.GetEventStateKey(zone_index, event_index), (int)event_state);
    }

    /// <summary>
    /// Writes a new layout of ZoneCount zones with EventPerZoneCount events each: zone 0 and its
    /// first event Unlocked, all else Locked, then rebuilds the table and percentages.
    /// </summary>
    public static void      Reset()
    {
		int								zone_index = 0;
		int								event_index = 0;
		Dictionary<int, int>			event_count_per_zone_table = new Dictionary<int, int>();
	
		/* Build the expected event count per zone. */
		{
			// We cannot count on MapProgressionZoneTable.Count. As it will have been initialized previously.
			for( zone_index = 0; zone_index < ZoneCount;zone_index++ )
			{
					event_count_per_zone_table.Add( zone_index, EventPerZoneCount);
			}
		}

        /* Reset zone map state + Save it. */
		MapProgressionZoneTable.Clear();
		MapProgressionIndex = 0;

		zone_index = 0;
		event_index = 0;
		while (event_count_per_zone_table.ContainsKey(zone_index))
		{
			/* First: The zone. */
			{
				if (zone_index == 0)
				{
					SaveManager.Instance.SaveValue(SaveManager.GetZoneStateKey(zone_index), (int)MAP_ELEMENT_STATE.Unlocked);
				}
				else
				{
					SaveManager.Instance.SaveValue(SaveManager.GetZoneStateKey(zone_index), (int)MAP_ELEMENT_STATE.Locked);
				}

			}

			/* Second: The nodes */
			{
				event_index = 0;
				while (event_index < event_count_per_zone_table[zone_index])
				{
					if (zone_index == 0 && event_index == 0)
					{   // First event. 
						SaveManager.Instance.SaveValue(SaveManager.GetEventStateKey(zone_index, event_index), (int)MAP_ELEMENT_STATE.Unlocked);
					}
					else
					{
						SaveManager.Instance.SaveValue(SaveManager.GetEventStateKey(zone_index, event_index), (int)MAP_ELEMENT_STATE.Locked);
					}

					event_index++;
				}

				// event_index now equals the event count, so this clears the key just past the
				// zone's last event.
				SaveManager.Instance.DeleteKey(SaveManager.GetEventStateKey(zone_index, event_index)); // To avoid wrong reset while area data is updated.
			}


			MapProgressionZoneTable.Add(new MapProgressionZone());
			zone_index++;
		}


		// zone_index now equals ZoneCount, so this clears the zone key just past the last zone.
		SaveManager.Instance.DeleteKey(SaveManager.GetZoneStateKey(zone_index)); // To avoid wrong reset while area data is updated.
		ComputeCompletionPercent();

	}

    /// <summary>
    /// Rebuilds the table with one entry per saved zone up to the first None state, and sets
    /// MapProgressionIndex to the highest zone saved above Locked.
    /// </summary>
    public static void      RefreshFromSave()
    {
		int  zone_index = 0;

	
		/* Build the expected table from save data. */
		MAP_ELEMENT_STATE zone_state = MAP_ELEMENT_STATE.None;

		MapProgressionZoneTable.Clear();
		MapProgressionIndex = 0;

		zone_index = 0;
		zone_state = MapProgression.GetZoneState(zone_index);
		while (zone_state != MAP_ELEMENT_STATE.None)
		{
			MapProgressionZoneTable.Add(new MapProgressionZone());

			if (GetZoneState(zone_index) > MAP_ELEMENT_STATE.Locked)
			{
				MapProgressionIndex = zone_index;
			}

			zone_index++;
			zone_state = MapProgression.GetZoneState(zone_index);
		}

		ComputeCompletionPercent();
	}

	/// <summary>
	/// Records an event finish and advances play; the table and MapProgressionPercent stay
	/// unchanged until ComputeCompletionPercent runs.
	/// </summary>
	public static void     SetEventCompleted( int zone_index, int event_index, bool it_has_been_completed_in_expert_mode )
	{
		// No progression saving if we have already completed the event or if it has been completed but crazy mode is not activated. 

		{
			MAP_ELEMENT_STATE old_event_state = MapProgression.GetEventState(zone_index, event_index);

			// Here a FullyCompleted event is never changed, and a Completed one changes only when
			// finished in expert mode.
			if (old_event_state == MAP_ELEMENT_STATE.FullyCompleted)
			{
				return;
			}
			else if (old_event_state == MAP_ELEMENT_STATE.Completed && it_has_been_completed_in_expert_mode == false)
			{
				return;
			}
		}

		if( it_has_been_completed_in_expert_mode )
		{
			MapProgression.SetEventState(zone_index, event_index, MAP_ELEMENT_STATE.FullyCompleted);

			CheckZoneFullCompletion( zone_index );
		}
		else
		{
			MapProgression.SetEventState(zone_index, event_index, MAP_ELEMENT_STATE.Completed);
		}

		// The following event decides what opens next: None means the zone has ended, Locked means
		// that event is unlocked, and any other state is left as is.
		MAP_ELEMENT_STATE next_event_state = MapProgression.GetEventState(zone_index, event_index + 1);

		if (next_event_state == MAP_ELEMENT_STATE.None) //end of zone reached -> Unlock next.
		{
			// Don't unlock next zone if it has already been unlocked.
			if (MapProgressionIndex <= zone_index)
				UnlockNextZone(zone_index + 1);
		}
		else if( next_event_state == MAP_ELEMENT_STATE.Locked ) // unlock next event
		{
			MapProgression.SetEventState(zone_index, event_index + 1, MAP_ELEMENT_STATE.Unlocked);
		}
	}

	/// <summary>
	/// Refreshes every zone's cached figures and averages them; for example, zones at 100, 50, 0, 0
	/// and 0 give 150 / 5 = 30, and an empty table stays at 0.
	/// </summary>
	public static float      ComputeCompletionPercent()
	{
		MapProgressionPercent = 0.0f;

		for (int zone_index = 0; zone_index < MapProgressionZoneTable.Count; zone_index++)
		{
			MapProgressionZoneTable[zone_index].ComputeCompletionPercent(zone_index);
			MapProgressionPercent += MapProgressionZoneTable[zone_index].CompletionPercent;
		}
		
		if( MapProgressionPercent > 0.0f )
		{
			MapProgressionPercent /= MapProgressionZoneTable.Count;
		}

		return MapProgressionPercent;
	}

	/// <summary>
	/// Rewrites every saved zone relative to unlocked_zone_index: earlier zones become Completed
	/// unless FullyCompleted, that zone Unlocked, later zones Locked, with events set to match.
	/// When the index is past the last zone, every zone not FullyCompleted is marked Completed.
	/// </summary>
	public static void		UnlockNextZone( int unlocked_zone_index )
	{
		int  zone_index = 0;
        MAP_ELEMENT_STATE state = MAP_ELEMENT_STATE.None;

        state = GetZoneState(zone_index);
        MapProgressionIndex = unlocked_zone_index;

		while (state != MAP_ELEMENT_STATE.None)
		{
			if (zone_index < unlocked_zone_index)
			{
				if (GetZoneState(zone_index) != MAP_ELEMENT_STATE.FullyCompleted)
				{
					SaveManager.Instance.SaveValue(SaveManager.GetZoneStateKey(zone_index), (int)MAP_ELEMENT_STATE.Completed);
					SetZoneEventsState(zone_index, MAP_ELEMENT_STATE.Completed);
				}
			}
			else if( zone_index == unlocked_zone_index )
			{
                // Cards are granted only while playing and while the zone is not yet past
                // Unlocked, with argument 1000 + zone_index; a successful grant flags the
                // new-cards tutorial.
                if (Application.isPlaying && GetZoneState(zone_index) <= MAP_ELEMENT_STATE.Unlocked)
                {
                    DeckCardsData new_card_from_deck;
                    bool           new_card_have_been_taken = DeckHelper.UnlockCardsFromDeck(1000 + zone_index, out new_card_from_deck);

                    if (new_card_have_been_taken == true)
                    {
                        TutorialData.SetTutorialMustBeDisplayed(TUTORIAL_TYPE.NewCardsUnlocked, true );
                    }
                }

				SaveManager.Instance.SaveValue(SaveManager.GetZoneStateKey(zone_index), (int)MAP_ELEMENT_STATE.Unlocked);
				SetZoneEventsState(zone_index, MAP_ELEMENT_STATE.Unlocked);
			}
			else
			{
				SaveManager.Instance.SaveValue(SaveManager.GetZoneStateKey(zone_index), (int)MAP_ELEMENT_STATE.Locked);
				SetZoneEventsState(zone_index, MAP_ELEMENT_STATE.Locked);
			}

			zone_index++;
			state = GetZoneState(zone_index);
		}
	}

	/// <summary>
	/// Marks the zone FullyCompleted only when its first EventPerZoneCount events are all
	/// FullyCompleted; otherwise the zone state is left unchanged.
	/// </summary>
	static private void CheckZoneFullCompletion( int zone_index )
	{
		for(int i = 0; i < EventPerZoneCount; i++)
		{
			if (GetEventState(zone_index, i) != MAP_ELEMENT_STATE.FullyCompleted)
			{
				return;
			}
		}

		SaveManager.Instance.SaveValue(SaveManager.GetZoneStateKey(zone_index), (int)MAP_ELEMENT_STATE.FullyCompleted );
    }

    /// <summary>
    /// Sets each saved event of the zone to state_to_set but keeps FullyCompleted events. For
    /// Unlocked, only event 0 is unlocked and every later event, even a completed one, goes back to
    /// Locked.
    /// </summary>
    static void SetZoneEventsState( int zone_index, MAP_ELEMENT_STATE state_to_set )
	{	
		int	event_index = 0;
        MAP_ELEMENT_STATE state = MAP_ELEMENT_STATE.None;

        state = GetEventState(zone_index, event_index);

		while (state != MAP_ELEMENT_STATE.None)
		{
			if (state_to_set == MAP_ELEMENT_STATE.Unlocked && event_index != 0)
			{
				SaveManager.Instance.SaveValue(SaveManager.GetEventStateKey(zone_index, event_index), (int)MAP_ELEMENT_STATE.Locked );
			}
			else if( state != MAP_ELEMENT_STATE.FullyCompleted )
			{
				SaveManager.Instance.SaveValue(SaveManager.GetEventStateKey(zone_index, event_index), (int)state_to_set);
			}

			event_index++;
			state = GetEventState(zone_index, event_index);
		}
    }
}
