/*
 * Holds the per-organism state that TierraOS reads and writes: registers, a ten-slot stack, an
 * error flag, the instruction pointer, the owned soup range, a pending child allocation and a
 * lineage record index.
 */
namespace Tierra
{
    class Cpu
    {
        //レジスタ群
        public int ax;
        public int bx;
        public int cx;
        public int dx;
        public int sp;
        public int[] stack = new int[10];

        public bool flag;
        public int ip;

        public int head = -1;
        public int length = -1;
        public int newLength = -1;
        public int newHead = -1;
        public readonly int index;
        public int recordIndex;
        public int divideCount;
        public bool isRecord; //複製元などに登録されていたら登録しに行かない

        public Cpu(int idx, int ip)
        {
            this.ip = ip;
            this.index = idx;
        }

    }
}
