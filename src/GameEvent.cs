/// <summary>
/// Messages sent through GameUtils; each kind has one shared instance.
/// </summary>
public class GameEvent
{
    public class OnPlayerStatusChange
    {
        public static readonly OnPlayerStatusChange Instance = new OnPlayerStatusChange();
        public int LifeAdd;
        public int ScoreAdd;
    }

    public class OnPlayerPassRingEvent
    {
        public static readonly OnPlayerPassRingEvent Instance = new OnPlayerPassRingEvent();
    }

    public class OnPlayerPassAllRingEvent
    {
        public static readonly OnPlayerPassAllRingEvent Instance = new OnPlayerPassAllRingEvent();
    }
}
