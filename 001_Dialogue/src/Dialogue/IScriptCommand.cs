/*
 * Declares the contract for commands that run against a Conversation and return a bool.
 */
using UnityEngine;

namespace Dialogue
{
    public interface IScriptCommand
    {
        bool Run( Conversation state );
    }
}
