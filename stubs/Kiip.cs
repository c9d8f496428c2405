// Stand-in for the Kiip rewards SDK: no reward service is reached; each saved moment is recorded and printed.
using System.Collections.Generic;

public static class Kiip
{
    public static readonly List<string> moments = new List<string>();
    public static void saveMoment(string momentId)
    {
        moments.Add(momentId);
        System.Console.WriteLine("Kiip: moment saved " + momentId);
    }
}
