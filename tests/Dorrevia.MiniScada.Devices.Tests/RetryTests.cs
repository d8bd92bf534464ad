using System;
using Dorrevia.MiniScada.Utilities;
using Xunit;

namespace Dorrevia.MiniScada.Devices.Tests
{
    public class RetryTests
    {
        [Fact]
        public void Action_IsRetriedUntilItSucceeds_AndAllFailuresAreThrownWhenTheAttemptsRunOut()
        {
            int calls = 0;
            Retry.Do(() => { if (++calls < 3) throw new TimeoutException(); }).Times(3).Interval(TimeSpan.FromMilliseconds(1)).Execute();
            Assert.Equal(3, calls);

            calls = 0;
            var e = Assert.Throws<AggregateException>(() => Retry.Do(() => { calls++; throw new TimeoutException(); }).Times(2).Execute());
            Assert.Equal(2, calls);
            Assert.Equal(2, e.InnerExceptions.Count);
        }

        [Fact]
        public void Function_IsRetriedUntilTheConditionHolds_AndGivesItsLastResultWhenItNeverDoes()
        {
            int calls = 0;
            Assert.Equal(3, Retry.Do(() => ++calls).Times(5).Until(i => i == 3).Execute());
            Assert.Equal(3, calls);

            calls = 0;
            Assert.Equal(2, Retry.Do(() => ++calls).Times(2).Until(i => i == 3).Execute());
        }

        [Fact]
        public void Function_ThrowsAllFailuresWhenTheLastAttemptFails()
        {
            int calls = 0;
            Func<int> read = () => { if (++calls > 1) throw new TimeoutException(); return 0; };

            var e = Assert.Throws<AggregateException>(() => Retry.Do(read).Times(3).Until(i => i == 1).Execute());
            Assert.Equal(2, e.InnerExceptions.Count);
        }
    }
}
