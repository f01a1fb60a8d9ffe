/// <summary>
/// Generic base whose static Instance returns one ClassType created at type initialisation.
/// </summary>
public abstract class Singleton<ClassType> where ClassType : new()
{
    private static readonly ClassType instance = new ClassType();
    protected Singleton() { }

    public static ClassType Instance
    {
        get { return Singleton<ClassType>.instance; }
    }
}
