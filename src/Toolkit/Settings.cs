using System;
using UnityEngine;

/// <summary>The wobble a touched object makes: a swing around its enlarged scale that dies out over the duration.</summary>
[Serializable]
public class TouchEffectParameters
{
    private const int swings = 3;
    private const float amplitude = 0.15f;

    public Vector3 extraScale = new Vector3(1.1f, 1.1f, 1f);
    public float duration = 0.6f;
    public Vector3 selectedScale = Vector3.one;

    /// <summary>Sets scale for the normalized time t; false once t reaches 1, leaving scale as it was.</summary>
    public bool WobbleReaction(float t, ref Vector3 scale)
    {
        if (t >= 1f)
        {
            return false;
        }
        var swing = 1f + Mathf.Sin(t * swings * 2f * Mathf.PI) * amplitude * (1f - t);
        scale = new Vector3(scale.x * swing, scale.y * swing, scale.z);
        return true;
    }
}

namespace Mage.Effects
{
    /// <summary>Default screen fading settings.</summary>
    [Serializable]
    public class FadingParams
    {
    }

    /// <summary>Default dimmed backdrop behind a dialog.</summary>
    [Serializable]
    public class BackScreenParams
    {
    }
}

namespace MTK.Services.CrossPromotion
{
    public enum IconMovementType { none }

    /// <summary>Default animation of a promo prefab.</summary>
    [Serializable]
    public class PromoPrefabAnimationSettings
    {
    }
}
