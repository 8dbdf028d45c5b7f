/*
 * Pairs an Ampelstatus value with a message text.
 */
namespace SELDAVIO.Model
{
    public class Status
    {
        public Ampelstatus Ampelstatus;
        public string Message; 
    }
}
