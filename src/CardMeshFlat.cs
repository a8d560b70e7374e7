/*
 * Shared base for flat card meshes. Awake caches the collider and the child MeshRenderers that
 * Hide and DisableShadows act on. Initialize reaches InitializeInternal here, which applies the
 * card's visibility flags and turns off the playable effect. Subclasses must find their frames in
 * Awake before Initialize is called.
 */
using System.Collections.Generic;
using UnityEngine;

// Represent a card as a flat Quad
// That means the card that is played on the board is a quad.

[RequireComponent(typeof(Collider))]
public abstract class CardMeshFlat : CardMesh
{
    public OnEffectEndedDelegate OnEffectEnded;

    private List<MeshRenderer> meshRenderers;

    public abstract void AssignTexture(TextureGenerator.CardTextures textures);
    protected abstract void UpdateMeshVisibility(CardMeshVisibleFlags visible_flags);


    protected CardMeshFlat()
    {}

    public Collider Collider { get; private set; }

    public override void Awake()
    {
        base.Awake();

        Collider = GetComponent<Collider>();
        // Renderers are captured once here; renderers added later are not affected by Hide or
        // DisableShadows.
        meshRenderers = new List<MeshRenderer>(GetComponentsInChildren<MeshRenderer>());
    }

    public void Hide()
    {
        foreach (MeshRenderer mesh_renderer in meshRenderers)
        {
            mesh_renderer.enabled = false;
        }
    }

    public void DisableShadows()
    {
        foreach (MeshRenderer mesh_renderer in meshRenderers)
        {
            mesh_renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
    }

    protected override void InitializeInternal()
    {
        // Initialize card mesh frame
        UpdateMeshVisibility(ParentCard.CardMeshVisibleFlag);

        // Ensure some properties
        TogglePlayableEffect(false);
    }

    public virtual void TogglePlayableEffect(bool is_enabled)
    {}

    public delegate void OnEffectEndedDelegate(CardEffectEvent effect_event);
}
