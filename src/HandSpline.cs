/*
 * Lays out hand cards along a Curvy spline. Awake clones the spline template, raises its control
 * points step by step in local z, refreshes it and parents it under the SplineTransform child.
 * Each card gets its own HandSplineFollower from PrepareFollowerForNewCard, and AttachCard then
 * parents the card to it. The cardMap list of followers holds the hand order, and each add or
 * remove re-spreads all followers around the middle of the chosen control point range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using SynoNix;

public class HandSpline : MonoBehaviour 
{
    /// <summary>
    /// Public Variables.
    /// </summary>
    #region Public Variables

      public HandSplineFollower SplineFollowerTemplate;
      public CurvySpline SplineTemplate;
      public float ControlPointElevation = 0.1f;

      public ControlPoints CardsControlPoints;

      public Vector3 PlayerCardRotation;
      public Vector3 OpponentCardRotation;

    #endregion

    /// <summary>
    /// Private Variables.
    /// </summary>
    #region Private Variables

    private PLAYER_TYPE playerType;
    private CurvySpline spline;

    private List<HandSplineFollower> cardMap = new List<HandSplineFollower>();

    #endregion

    /// <summary>
    /// Public Methods & Functions.
    /// </summary>
    #region Public Methods & Functions

    public void Awake()
    {
        spline = Instantiate(SplineTemplate);
        float z_coordinate = spline.ControlPoints[0].localPosition.z;

        for (int i = 0; i < spline.ControlPoints.Count; ++i)
        {
            CurvySplineSegment control_point = spline.ControlPoints[i];
            // With ControlPointElevation 0.1 and a first z of 0, the points get z 0, 0.1, 0.2 and
            // so on, while x and y stay unchanged.
            control_point.localPosition = new Vector3(control_point.localPosition.x, control_point.localPosition.y, 
                                                      z_coordinate + i * ControlPointElevation);
        }

        // The spline is rebuilt from the moved points here, before any TF value is read from it.
        spline.SetDirtyAll(true, true);
        spline.Refresh();

        spline.gameObject.SetActive(true);

        Transform spline_transform = transform.Find("SplineTransform");

        // Reparented after refresh and snapped onto SplineTransform.
        spline.transform.SetParent(spline_transform, true, true);
    }

    public void Initialize(PLAYER_TYPE player_type) { playerType = player_type; }

    public HandSplineFollower PrepareFollowerForNewCard(bool rotated, int card_index = -1, bool use_tweening = true)
    {
        HandSplineFollower spline_follower = Instantiate(SplineFollowerTemplate);

        spline_follower.Initialize(transform, spline, playerType, rotated);
        // The default -1 appends at the end; any other value inserts at that position and pushes
        // later followers along.
        if (card_index == -1)
        {
            cardMap.Add(spline_follower);
        }
        else
        {
            cardMap.Insert(card_index, spline_follower);
        }
        UpdateCardsPosition(CardsControlPoints, cardMap.Count, use_tweening);

        return (spline_follower);
    }

    public void AttachCard(Card card, HandSplineFollower spline_follower) 
    {
        card.transform.parent = spline_follower.transform;
        card.transform.localPosition = Vector3.zero;
        card.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public int RemoveCard(Card card)
    {
        if (card == null) { return -1; }

        List<HandSplineFollower> spline_followers = cardMap;

        for (int i = 0; i < spline_followers.Count; ++i)
        {
            HandSplineFollower spline_follower = spline_followers[i];

            if (spline_follower.GetComponentInChildren<Card>() == card)
            {
                // The card is unparented before its follower is destroyed, so it is not destroyed
                // along with it.
                card.transform.parent = null;
                Destroy(spline_follower.gameObject);
                 spline_followers.RemoveAt(i);

                UpdateCardsPosition(CardsControlPoints, cardMap.Count);

                // Returns the card's former slot; a null card returns -1, and a card without a
                // follower throws.
                return (i);
            }
        }

        throw new InvalidOperationException("The card was not in the hand?");
    }

    #endregion

    /// <summary>
    /// Private Methods & Functions.
    /// </summary>
    #region Private Methods & Functions

    private void UpdateCardsPosition(ControlPoints control_points, int max_card_count, bool use_tweening = true)
    {
        List<HandSplineFollower> card_map = cardMap;
        int card_count = card_map.Count;

        float entry_tf = spline.ControlPoints[control_points.LowerIndex].TF;
        float exit_tf = spline.ControlPoints[control_points.UpperIndex].TF;
        float full_tf = exit_tf - entry_tf;
        // ClampPercent trims that share of the range from both ends; for example, entry 0.2, exit
        // 0.8 and 0.1 give full 0.6, clamp 0.06 and a range of 0.26 to 0.74.
        float clamp = full_tf * control_points.ClampPercent;

        entry_tf += clamp;
        exit_tf -= clamp;
        float spacing = (exit_tf - entry_tf) / max_card_count;

        for (int i = 0; i < card_count; ++i)
        {
            HandSplineFollower spline_follower = card_map[i];

            float tf = entry_tf + spacing * i;
            float new_spacing = full_tf / 10.0f;
            // This value replaces the one above. Cards are centred on the midpoint of the trimmed
            // range, with a step of one tenth of the untrimmed range; in the example, three cards
            // get step 0.06 and TF 0.44, 0.50 and 0.56.
            tf = (entry_tf + exit_tf) / 2.0f - ((card_count - 1) * new_spacing / 2.0f) + (float)i * new_spacing;

            // Only followers before the last one can tween, and the last is placed at once; no
            // follower tweens when FastDraft is on.
            bool it_tweens = use_tweening == true ? (i < card_count - 1 ? true : false) : false;
            it_tweens = it_tweens == true ? !CheatManager.Instance.FastDraft : false;

			spline_follower.SetTF(tf, it_tweens);
        }
    }

    #endregion

    [Serializable]
    public class ControlPoints
    {
        /// <summary>
        /// Public Variables.
        /// </summary>
        #region Public Variables

        public int LowerIndex;
        public int UpperIndex;
        public float ClampPercent;

        #endregion
    }
}
