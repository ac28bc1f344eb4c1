namespace BradaDex
{
    /// <summary>
    /// Values 1 to 15 are the levels picked on the selection map, in map order. The second names
    /// are the ones the level data is described under; they are the same levels.
    /// </summary>
    public enum LevelID
    {
        Selection = 0,
        Letters,
        ShapesAndNumbers,
        BallsAndBoxes,
        Stars,
        Ocean,
        VeggieFall,
        TooManyPrincesses,
        BearCrazy,
        GirlCrazy,
        MegaPoops,
        GetBig,
        LittleCousins,
        AnythingGoes,
        Zoo,
        Twin,
        Random,
        WelcomeScreen,
        Count,

        Intro = WelcomeScreen,
        Alpha = Letters,
        Bravo = ShapesAndNumbers,
        Charlie = BallsAndBoxes,
        Delta = Stars,
        Echo = VeggieFall,
        Foxtrot = TooManyPrincesses,
        Golf = Zoo,
        Hotel = LittleCousins,
        India = MegaPoops,
        Juliett = GirlCrazy,
        Kilo = BearCrazy,
        Lima = AnythingGoes,
        Mexico = Ocean,
        StaticTestLevel = GetBig,
        PhaseOne = Twin,
    }
}
