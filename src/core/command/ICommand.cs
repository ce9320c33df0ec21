/*
 * Declares a command that can be executed or terminated, reports success and completion, and calls
 * back when done.
 */
using System;

using UnityEngine;

namespace core.command
{
    public interface ICommand
    {
        bool Success { get; }

        bool Complete { get; }

        void AddCompleteHandler(Action< ICommand > completeHandler);

        void Execute();

        void Terminate();
    }
}
