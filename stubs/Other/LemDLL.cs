// Stand-in for the LemDLL library: named only by `using static LemDLL;`, so an empty static class.
public static class LemDLL { }
