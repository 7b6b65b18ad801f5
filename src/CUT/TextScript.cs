/*
 * Serializable text entry holding a sequence number, a wait time, a title and the text itself.
 */
namespace CUT
{
    [System.Serializable]
    public class TextScript
    {
        public int SEQ;
        public float wait;
        public string title;
        public string text;
    }
}
