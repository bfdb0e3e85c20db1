// Stand-in for Unity (UnityEngine): a console command that can't be carried out (the console player counts it).
using System;

namespace UnityEngine
{
    internal sealed class ConsoleCommandException : Exception
    {
        internal ConsoleCommandException(string message) : base(message)
        {
        }
    }
}
