/*
 * Checks that an observable notifies subscribers in ascending priority order and stops notifying
 * one once its contract from Subscribe is disposed. Each Recorder logs its name with the argument,
 * so the log shows both order and membership.
 */
using System.Collections.Generic;
using Telmelia.BIM.Gdx.Core;
using Telmelia.BIM.Gdx.Core.Observable;
using Xunit;

namespace Telmelia.BIM.Gdx.Tests
{
    public class ObservableTests
    {
        private sealed class Recorder : IGdxObserver<string>
        {
            private readonly List<string> _log;
            private readonly string _name;

            public Recorder(List<string> log, string name)
            {
                _log = log;
                _name = name;
            }

            public void Event(string args) => _log.Add(_name + ":" + args);
        }

        [Fact]
        public void ObserversAreNotifiedByAscendingPriorityUntilTheirContractIsDisposed()
        {
            // As the model provider sets it up: lower priority values first.
            var observable = new Observable<string, int>(new GenericComparer<int>((a, b) => a.CompareTo(b)));
            var log = new List<string>();
            // Only the late contract is kept, because it is the one disposed between the two
            // notifications.
            var late = observable.Subscribe(new Recorder(log, "late"), 10);
            observable.Subscribe(new Recorder(log, "early"), 0);
            observable.Subscribe(() => log.Add("callback"), 5);

            observable.Notify("1");
            late.Dispose();
            observable.Notify("2");

            // Priorities 0, 5 and 10 give the order early, callback, late. After late is disposed,
            // only early and callback remain. The callback logs no argument.
            Assert.Equal(new[] { "early:1", "callback", "late:1", "early:2", "callback" }, log);
        }
    }
}
