/*
 * Sound effects and music cues. Each member's name is the name of its prefab under
 * Resources/Audio, so renaming a member means renaming the resource.
 */
public enum AudioID
{
    Back,
    BuildingLevelUp,
    ClickButton,
    EnergyBean,
    Gold,
    Hit,
    Item,
    ResultMusicEffect,
    Slide,
    SpeedDown,
    SpeedUp,
    Sprint,
    Whistle
}
