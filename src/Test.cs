/*
 * Holds the pet last shown on the growth page, for testing.
 */
public class Test
{
    public static Test instance = new Test();

    public PetInfo petInfo;
}
