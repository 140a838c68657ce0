/*
 * Checks that a callback wrapper hands each message to its callbacks in the order they were added,
 * that a callback may flag the message as processed, and that a removed callback no longer hears
 * later messages.
 */
using EventMessager;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class MessageTests
    {
        class Note : AbstractMessageValued<string>
        {
            public Note(string value) : base(value) { }
        }

        [Fact]
        public void AWrapperCallsItsCallbacksWithTheMessageUntilTheyAreRemoved()
        {
            List<string> heard = new List<string>();
            ECallback<Note> first = m => heard.Add("first " + m.Value);
            ECallback<Note> second = m => { heard.Add("second " + m.Processed); m.Processed = true; };
            CallbackWrapper<Note> wrapper = new CallbackWrapper<Note>();
            // Calling with no callbacks must record nothing; the final expected list has no entry
            // for "none".
            wrapper.Call(new Note("none"));
            wrapper.Add(first);
            wrapper.Add(second);
            Note note = new Note("a");
            wrapper.Call(note);
            Assert.True(note.Processed);
            wrapper.Remove(first);
            wrapper.Call(new Note("b"));
            wrapper.Remove(second);
            wrapper.Call(new Note("c"));
            // "c" is absent because both callbacks were removed before it was sent.
            Assert.Equal(new[] { "first a", "second False", "second False" }, heard);
        }
    }
}
