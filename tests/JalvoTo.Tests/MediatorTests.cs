/*
 * Checks that Mediator delivers a raised event only to observers subscribed for exactly that type,
 * in subscription order. The same test shows that a handler may raise another event and subscribe
 * a new observer while a raise is in progress.
 */
using System.Collections.Generic;
using JalvoTo.Common.Mediator;
using Xunit;

// The settings folder and the licence provider's cache are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalvoTo.Tests
{
    public class MediatorTests
    {
        private class Recorder : IAmObserver<string>, IAmObserver<int>
        {
            public readonly List<object> Seen = new List<object>();
            public IMediator Mediator;
            public void Handle(string eventArgs) => Seen.Add(eventArgs);
            public void Handle(int eventArgs)
            {
                Seen.Add(eventArgs);
                // Re-entrant: a handler raises and subscribes during a raise.
                Mediator?.RaiseEvent("from " + eventArgs);
                Mediator?.Subscribe<int>(new Recorder());
            }
        }

        [Fact]
        public void RaiseReachesObserversOfExactlyThatTypeInOrderAndIsReentrant()
        {
            var mediator = new Mediator();
            // Only the first recorder has a mediator, so only it raises again. The second's null
            // mediator stops the chain.
            var first = new Recorder { Mediator = mediator };
            var second = new Recorder();
            mediator.Subscribe<int>(first);
            mediator.Subscribe<string>(second);
            mediator.Subscribe<int>(second);

            mediator.RaiseEvent(7);
            // No observer is subscribed for double, so this raise reaches no one.
            mediator.RaiseEvent(2.5);

            Assert.Equal(new object[] { 7 }, first.Seen);
            // The first recorder's handler raises "from 7" before the second recorder receives 7,
            // so the nested string arrives first.
            Assert.Equal(new object[] { "from 7", 7 }, second.Seen);
        }
    }
}
