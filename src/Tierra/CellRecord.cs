using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Tierra
{
    /// <summary>
    /// The record of lineages: each genome is kept once, with its own colour, in the order it was
    /// recorded.
    /// </summary>
    class CellRecord
    {
        public static List<CellRecord> registCellGroup = new List<CellRecord>();
        static Random random = new Random(Environment.TickCount);

        public int[] codeAry; //記録されたコード
        Color color;

        /// <summary>
        /// Keeps a copy of the cell's code and returns the record's index. A code already kept
        /// gets the index of that record.
        /// </summary>
        public static int registCell(Cpu cpu, int[] soup)
        {
            int[] code = new int[cpu.length];
            for (int i = 0; i < cpu.length; i++)
            {
                code[i] = soup[TierraOS.regSoupAdr(cpu.head + i)];
            }
            for (int i = 0; i < registCellGroup.Count; i++)
            {
                if (registCellGroup[i].codeAry.SequenceEqual(code))
                    return i;
            }

            CellRecord record = new CellRecord();
            record.codeAry = code;
            //黒地に映える、他の記録と異なる色
            do
            {
                record.color = Color.FromArgb(random.Next(96, 256), random.Next(96, 256), random.Next(96, 256));
            } while (registCellGroup.Exists(r => r.color == record.color));
            registCellGroup.Add(record);
            return registCellGroup.Count - 1;
        }

        public static Color getColor(int recordIndex)
        {
            return registCellGroup[recordIndex].color;
        }
    }
}
