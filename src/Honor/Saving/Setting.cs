/*
 * Declares three enums for game settings, graphics-tuning presets and shadow quality levels; each
 * member takes an implicit integer from 0 in declared order.
 */
using UnityEngine;

namespace Honor.Saving
{
    public enum Setting
    {
        SFXVol,
        MusicVol,
        Lang,
        Quality,
        Resolution,
        Shadows,
        GFXTuner,
        FullScreenMode,
        SkipMode,
        TextSpeed,
        AutoplayDelay,
        InputMap,
        ShowHints,
        Difficulty,
        TargetFrameRate,
    }

    public enum GFXTunerType
    {
        BestFPSQ,
        BestVisualsQ
    }

    public enum ShadowsSettingType 
    {
        OffQ,
        LowQ,
        MediumQ,
        HighQ,
        UltraQ
    }
}
