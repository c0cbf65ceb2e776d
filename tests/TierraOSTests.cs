/*
 * Exercises TierraOS instructions directly on hand-built Cpu objects, together with whole turns
 * through mainExe. Test parallelism is turned off for the assembly, since CellRecord's registry is
 * a static list that all these tests share.
 */
using System.Collections.Generic;
using System.Reflection;
using Tierra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tierra.Tests
{
    public class TierraOSTests
    {
        [Fact]
        public void SeedCopiesItself()
        {
            var os = new TierraOS();
            for (int i = 0; i < 300; i++)
                os.mainExe();
            // After 300 turns the seed must have divided at least once.
            Assert.True(os.getCpuNum() > 1);
        }

        [Fact]
        public void TemplatesAddressTheSeedsEnds()
        {
            var os = new TierraOS();
            var cpu = new Cpu(99, 9) { head = 0, length = 80 };
            os.adrb(cpu);
            Assert.Equal(4, cpu.ax);
            cpu.ip = 16;
            os.adrf(cpu);
            // 79 is the cell's last address: head 0 plus length 80, minus 1.
            Assert.Equal(79, cpu.ax);
            Assert.False(cpu.flag);
        }

        [Fact]
        public void MalAndDivideRaiseTheFlagOnBadRequestsAndHandTheSpaceToTheChild()
        {
            var os = new TierraOS();
            var cpu = new Cpu(99, 27) { head = 0, length = 80, cx = 9 };
            // Divide with no space taken by mal is refused.
            os.divide(cpu);
            Assert.True(cpu.flag);
            cpu.flag = false;
            os.mal(cpu);
            Assert.True(cpu.flag);

            cpu.flag = false;
            cpu.cx = 40;
            // A request of 9 is refused but 40 is granted. The child space starts at 80, right
            // after the parent's 0 to 79. A second mal while that space is held is refused.
            os.mal(cpu);
            Assert.False(cpu.flag);
            Assert.Equal(80, cpu.newHead);
            Assert.Equal(80, cpu.ax);
            os.mal(cpu);
            Assert.True(cpu.flag);

            cpu.ax = 90;
            // The new cpu gets head 80 and length 40 from the earlier mal, even though ax now
            // holds 90.
            os.divide(cpu);
            var newCpuAry = (List<Cpu>)typeof(TierraOS).GetField("newCpuAry", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(os);
            Assert.Equal(80, newCpuAry[1].head);
            Assert.Equal(40, newCpuAry[1].length);
        }

        [Fact]
        public void OwnerlessCodeDoesNotCountTowardTheReaperRate()
        {
            var os = new TierraOS();
            var writer = new Cpu(99, 0);
            for (writer.ax = 100; writer.ax < 30000; writer.ax++)
                os.mov_abi(writer);
            os.mainExe();
            os.mainExe();
            Assert.Equal(1, os.getCpuNum());
        }

        [Fact]
        public void StackOverflowAndUnderflowRaiseTheFlag()
        {
            var os = new TierraOS();
            var cpu = new Cpu(99, 0);
            os.pop_ax(cpu);
            Assert.True(cpu.flag);
            cpu.flag = false;
            // Exactly stack.Length pushes fit without the flag; popping an empty stack and pushing
            // one more than that both raise it.
            for (int i = 0; i < cpu.stack.Length; i++)
                os.push_ax(cpu);
            Assert.False(cpu.flag);
            os.push_ax(cpu);
            Assert.True(cpu.flag);
        }
    }
}
