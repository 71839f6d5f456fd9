namespace Logger
{
    // NOTE: The game's log channels, one per developer or area; each writes to the Unity log with its name.
    public static class Log
    {
        public static readonly LogChannel General = new LogChannel("General");
        public static readonly LogChannel JJA = new LogChannel("JJA");
        public static readonly LogChannel PRO = new LogChannel("PRO");
    }
}
