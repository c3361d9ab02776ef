/*
 * Marker event types derived from an empty FrEvent base; only ShowMenuEvent carries data, a flag
 * saying whether to show the menu.
 */
namespace IXVITOR.FR
{
    public class FrEvent
    {
    }

    public class ResetToTrackEvent : FrEvent
    {
    }
    public class ChangeCarEvent : FrEvent
    {
    }
    public class GameOptionsEvent : FrEvent
    {
    }
    public class ShowMenuEvent : FrEvent
    {
        public bool Show;
        public ShowMenuEvent(bool show)
        {
            Show = show;
        }
    }
}
