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

    // Entries carry no date in this stand-in: nothing to rewrite.
    public class DateInterpreter : Interpreter
    {
        public override void Interpret(ChatEntry entry)
        {
        }
    }
}
