// Stand-in for the publisher SDK (AsmodeeNet): the chat interpreters that rewrite an entry before it is shown.
using UnityEngine;

namespace AsmodeeNet.Network.ScalableServer.Chat
{
    public abstract class Interpreter : MonoBehaviour
    {
        public abstract void Interpret(ChatEntry entry);
    }

    // Code messages are shown as their text.
    public class CodeInterpreter : Interpreter
    {
        public override void Interpret(ChatEntry entry)
        {
            entry.TextInterpreted = entry.Raw.Text;
        }
    }

    // The time the entry arrived, as hours and minutes.
    public class DateInterpreter : Interpreter
    {
        public override void Interpret(ChatEntry entry)
        {
            entry.DateTimeInterpreted = entry.Raw.Date.ToString("HH:mm");
        }
    }
}
