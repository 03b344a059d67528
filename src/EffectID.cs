/*
 * Particle effects. The member's name starts the prefab path Effect/<name><suffix>, so renaming a
 * member means renaming the resource.
 */
public enum EffectID
{
    Build,
    LevelUp
}
