/// <summary>
/// Holds the three GetBy counts and prints them space-separated.
/// </summary>
public class UserStatistics
{
    public int SirenasCount { get; set; }
    public int Subscriptions { get; set; }
    public int Responsible { get; set; }

    public override string ToString()
    {
        return SirenasCount + " " + Subscriptions + " " + Responsible;
    }
}
