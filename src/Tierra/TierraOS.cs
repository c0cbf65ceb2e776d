/*
 * Runs a Tierra-style artificial life simulation on a circular soup of 30000 instruction codes,
 * with authSoup recording which Cpu owns each slot. Each mainExe turn may mutate one soup slot. It
 * then gives every live Cpu a slice of fetch, execute, ip advance and reaper-queue reordering.
 * Finally it admits children created by divide and lets reaper free one cell when ownership passes
 * 80%. Organisms reproduce by locating templates with adr/adrf/adrb, reserving space with mal,
 * copying with mov_abi and splitting with divide. Failed instructions set cpu.flag, which moves
 * that Cpu toward the front of reaperQueue, and getImage renders soup codes and cell extents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Tierra
{
    class TierraOS
    {
        //----パラメータ----
        const int SOUP_SIZE = 30000;
        /// <summary>
        /// Templates are the four codes that follow jmp, jmpb, call and the adr family; only
        /// templates made entirely of 0 and 1 are searched for.
        /// </summary>
        const int TEMPLATE_SIZE = 4;
        /// <summary>
        /// mal refuses a cx below this, so every allocated child is at least 10 slots long.
        /// </summary>
        const int SHORTEST_CELL_SIZE = 10;
        const double REAPER_RATE = 0.80; //セル使用率が80%を超えたら、キュー先頭のセルを消去する
        const double SOUP_MUTATE_RATE = 0.001; //ランダムに変異が起きる確率
        const double COPY_MUTATE_RATE = 0.0001; //複製が行われる時、変異が起きる確率

        int turn;
        int sliceSize = 10; //1スライスあたり(1ターンあたり)の実行命令の値
        int[] soup = new int[SOUP_SIZE]; //命令が記録された領域
        int[] authSoup = new int[SOUP_SIZE]; //実行権限のフラグを管理する配列
        int cpuIndex = 1; //CPUの個体身元確認(0はブランクに使用)
        List<Cpu> cpuGroup = new List<Cpu>();
        /// <summary>
        /// Children made by divide during a turn wait here, because mainExe is enumerating cpuGroup
        /// while divide runs.
        /// </summary>
        List<Cpu> newCpuAry = new List<Cpu>();
        LinkedList<Cpu> reaperQueue = new LinkedList<Cpu>(); //フラグを立てたCPUのキュー(先頭から消去される)
        public bool isDrawCell = true;
        public bool isDrawCode;

        Random random = new Random(Environment.TickCount);

        /// <summary>
        /// Starts with every slot empty (-1) and unowned (0), then writes the seed program at
        /// address 0 and makes it the first Cpu.
        /// </summary>
        public TierraOS()
        {
            for (int i = 0; i < SOUP_SIZE; i++)
            {
                soup[i] = -1;
                authSoup[i] = 0;
            }

            //種プログラムの生成
            int[] programAry = new int[] {1,1,1,1,4,2,3,3,24,28,0,0,0,0,7,25,29,0,0,0,1,8,6,1,1,0,1,30,22,0,0,1,1,31,20,0,0,1,0,5,1,1,0,0,12,13,14,1,0,1,0,26,11,5,20,0,1,0,0,8,9,20,0,1,0,1,5,1,0,1,1,18,17,16,23,1,1,1,0,5};
            int idx = 0;
            for (int i = 0; i < programAry.Length; i++)
            {
                soup[regSoupAdr(idx + i)] = programAry[i];
            }
            // The seed becomes Cpu index 1 in newCpuAry, so it first runs on the first turn; it
            // starts with recordIndex 0 and is registered right away, and setting isRecord keeps
            // divide from registering it again.
            makeCell(idx, programAry.Length, 0);
            Cpu cpu = newCpuAry[0];
            cpu.recordIndex = CellRecord.registCell(cpu, soup);
            cpu.isRecord = true;
        }

        /// <summary>
        /// One turn. Children admitted at the end of the turn first run on the next turn, and
        /// reaper runs only after all slices, so cells flagged during this turn have already moved
        /// forward in reaperQueue before the occupancy check.
        /// </summary>
        public void mainExe()
        {
            turn++;

            soupMutation();

            //Cell毎スライス実行
            foreach (Cpu cpu in cpuGroup)
            {
                timeSlice(cpu);
            }

            //newCpuAry要素をcpuGroupへ移動
            foreach (Cpu cpu in newCpuAry)
            {
                cpuGroup.Add(cpu);
            }
            // Clearing here keeps a child from being added to cpuGroup twice on the next turn.
            newCpuAry.Clear();

            //cpuGroup要素をクリーンナップ
            reaper();

        }

        /// <summary>
        /// Creates a Cpu whose ip and head both start at the body's first slot, gives it ownership
        /// of len slots, and places it at the back of reaperQueue, the end reaped last; rcdIdx is
        /// the lineage value passed in by the caller.
        /// </summary>
        void makeCell(int ip, int len, int rcdIdx)
        {
            Cpu newCpu = new Cpu(cpuIndex, ip);
            cpuIndex++;
            newCpu.length = len;
            newCpu.head = ip;
            for (int i = 0; i < newCpu.length; i++)
            {
                authSoup[regSoupAdr(newCpu.head + i)] = newCpu.index;//実行権管理用配列に実行権をインストール
            }
            newCpuAry.Add(newCpu);
            reaperQueue.AddLast(newCpu);
            newCpu.recordIndex = rcdIdx;
        }

        /// <summary>
        /// reaperキュー処理
        /// </summary>
        void reaper()
        {
            //soup配列参照しセルが占める割合を算出
            int count = 0;
            // Counts every slot that a Cpu owns, so allocated-but-unwritten -2 slots also count
            // toward occupancy. Code that no Cpu owns is free space for mal and does not count.
            foreach (int i in authSoup)
            {
                if (i != 0)
                    count++;
            }
            // Example: 24001 owned slots give 0.80003 and trigger a reap; exactly 24000 gives 0.8,
            // which is not above REAPER_RATE.
            double rate = (double)count / SOUP_SIZE;

            //整理対象のCPUを参照しセルを消去する
            if (rate > REAPER_RATE)
            {
                // Occupancy above 80% implies live cells, since every owned slot belongs to a Cpu
                // in the queue.
                Cpu reaperCpu = reaperQueue.First.Value;
                // Only the front cell is reaped, so at most one cell is freed per turn even when
                // occupancy stays high.
                reaperQueue.RemoveFirst();
                cpuGroup.Remove(reaperCpu);
                // Its body and any pending mal region are both reset to empty and unowned, which
                // makes them available to later mal calls.
                for (int i = 0; i < reaperCpu.length; i++)
                {
                    soup[regSoupAdr(reaperCpu.head + i)] = -1;
                    authSoup[regSoupAdr(reaperCpu.head + i)] = 0;
                }
                // newHead is -1 unless mal succeeded and divide has not yet consumed the region.
                if (reaperCpu.newHead != -1)
                {
                    for (int i = 0; i < reaperCpu.newLength; i++)
                    {
                        soup[regSoupAdr(reaperCpu.newHead + i)] = -1;
                        authSoup[regSoupAdr(reaperCpu.newHead + i)] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// ランダムに突然変異
        /// </summary>
        void soupMutation()
        {
            // At most one slot mutates per turn, with probability 0.001.
            if (random.NextDouble() < SOUP_MUTATE_RATE)
            {
                int adr = random.Next(SOUP_SIZE);
                int code = soup[adr];
                // Empty (-1) and reserved (-2) slots are left alone.
                if (code < 0 || code > 31)
                    return;
                // random.Next(5) is 0..4, so shift is 1, 2, 4, 8 or 16 and the XOR flips one of
                // the low five bits, keeping the code within 0..31; for example 20 ^ 4 = 16.
                int shift = (int)Math.Pow(2.0, random.Next(5));
                code = code ^ shift;
                soup[adr] = code;
            }
        }

        /// <summary>
        /// 複製時の突然変異
        /// </summary>
        void copyMutation(ref int code)
        {
            // Called once per mov_abi write; on a hit it flips one of the low five bits of the
            // value just copied into the soup.
            if (random.NextDouble() < COPY_MUTATE_RATE)
            {
                int adr = random.Next(SOUP_SIZE);
                int shift = (int)Math.Pow(2.0, random.Next(5));
                code = code ^ shift;
            }
        }

        /// <summary>
        /// Runs sliceSize steps; every step advances ip and reorders the queue, including steps
        /// whose code was invalid.
        /// </summary>
        void timeSlice(Cpu cpu)
        {
            for(int i=0; i<sliceSize; i++)
            {
                //フェッチ、エグゼキュート、インクリメントの3つの動作
                int code = fetch(cpu);
                execute(code, cpu);
                // Runs after execute, so a jump that sets ip to the end of a matched template
                // continues at the slot after it, and the extra increment in if_cz skips one
                // instruction.
                incrementIp(code, cpu);
                systemWork(cpu);
            }
        }

        /// <summary>
        /// Returns -1 for an out-of-range ip or for an address outside this Cpu's sight window;
        /// execute treats -1 like any unknown code and only raises the flag.
        /// </summary>
        int fetch(Cpu cpu)
        {
            //CPUの実行領域外はフラグを立てて終了
            if (cpu.ip < 0 || cpu.ip >= SOUP_SIZE)
            {
                return -1;
            }
            //通常の命令フェッチ、未確保領域なら実行しないでフラグを立てて。終了
            if (!canSightLength(cpu, cpu.ip))
            {
                return -1;
            }
            return soup[cpu.ip];
        }

        /// <summary>
        /// Codes 0..31 map to instructions; -1 from fetch, -2 reserved slots and any value outside
        /// that range fall to the default branch.
        /// </summary>
        void execute(int code, Cpu cpu)
        {
            switch (code)
            {
                case 0:
                    nop_0(cpu);
                    break;
                case 1:
                    nop_1(cpu);
                    break;
                case 2:
                    not0(cpu);
                    break;
                case 3:
                    sh1(cpu);
                    break;
                case 4:
                    zero(cpu);
                    break;
                case 5:
                    if_cz(cpu);
                    break;
                case 6:
                    sub_ab(cpu);
                    break;
                case 7:
                    sub_ac(cpu);
                    break;
                case 8:
                    inc_a(cpu);
                    break;
                case 9:
                    inc_b(cpu);
                    break;
                case 10:
                    inc_c(cpu);
                    break;
                case 11:
                    dec_c(cpu);
                    break;
                case 12:
                    push_ax(cpu);
                    break;
                case 13:
                    push_bx(cpu);
                    break;
                case 14:
                    push_cx(cpu);
                    break;
                case 15:
                    push_dx(cpu);
                    break;
                case 16:
                    pop_ax(cpu);
                    break;
                case 17:
                    pop_bx(cpu);
                    break;
                case 18:
                    pop_cx(cpu);
                    break;
                case 19:
                    pop_dx(cpu);
                    break;
                case 20:
                    jmp(cpu);
                    break;
                case 21:
                    jmpb(cpu);
                    break;
                case 22:
                    call(cpu);
                    break;
                case 23:
                    ret(cpu);
                    break;
                case 24:
                    mov_cd(cpu);
                    break;
                case 25:
                    mov_ab(cpu);
                    break;
                case 26:
                    mov_abi(cpu);
                    break;
                case 27:
                    adr(cpu);
                    break;
                case 28:
                    adrb(cpu);
                    break;
                case 29:
                    adrf(cpu);
                    break;
                case 30:
                    mal(cpu);
                    break;
                case 31:
                    divide(cpu);
                    break;

                default://大きな領域でランダム実行した時用にDefault命令用意
                    cpu.flag = true;
                    break;
            }
        }

        /// <summary>
        /// IP変更処理
        /// </summary>
        void incrementIp(int code, Cpu cpu)
        {
            // Wrapping keeps ip in 0..SOUP_SIZE-1 even after if_cz or a jump has left it past the
            // end of the ring.
            cpu.ip++;
            //スープ内部で循環させる(Cpu内部IP値も更新する)
            cpu.ip = regSoupAdr(cpu.ip);
        }
        
        /// <summary>
        /// Consumes the flag set by the instruction just executed. A flagged Cpu swaps places with
        /// its predecessor in reaperQueue, one step nearer to being reaped, and an unflagged one
        /// swaps with its successor, one step further away. With ten steps per slice a Cpu moves at
        /// most ten places per turn. Find scans the whole queue and expects the Cpu to be there,
        /// which holds because every Cpu in cpuGroup was queued by makeCell and reaper removes a
        /// Cpu from both at once.
        /// </summary>
        void systemWork(Cpu cpu)
        {
            //reaperQueReomve判別用処理
            LinkedListNode<Cpu> node = reaperQueue.Find(cpu);
            //フラグが立っていたらReaperQueの前方へ送る
            if (cpu.flag)
            {
                // The front Cpu stays in place, but its flag is still cleared below.
                if (!node.Equals(reaperQueue.First))
                {
                    LinkedListNode<Cpu> target = node.Previous;
                    reaperQueue.Remove(node);
                    reaperQueue.AddBefore(target, cpu);
                }
                cpu.flag = false;
            }
            else
            {
                //古い順にキューの後方へ
                if (!node.Equals(reaperQueue.Last))
                {
                    LinkedListNode<Cpu> target = node.Next;
                    reaperQueue.Remove(node);
                    reaperQueue.AddAfter(target, cpu);
                }
            }
        }

        /// <summary>
        /// Tests whether adr lies within this Cpu's reach: up to 5*length slots before head, or up
        /// to 6*length slots from head forward, measured around the ring. Example: head 100 and
        /// length 80 give len 400, accepting 29701..29999, 0..100 and 100..579.
        /// </summary>
        bool canSightLength(Cpu cpu, int adr)
        {
            int len = cpu.length * 5;

            // regSoupAdr turns both differences into forward ring distances, so a target across
            // the wrap point still measures correctly.
            if (regSoupAdr(cpu.head - adr) < len ||
                regSoupAdr(adr - cpu.head) < len + cpu.length)
                return true;

            return false;
        }

        public void nop_0(Cpu cpu)
        {
            //nop
        }

        public void nop_1(Cpu cpu)
        {
            //nop
        }

        public void not0(Cpu cpu)
        {
            cpu.cx = cpu.cx ^ 1;//xor 1
        }

        public void sh1(Cpu cpu)
        {
            cpu.cx = cpu.cx << 1;//shift 1
        }

        public void zero(Cpu cpu)
        {
            cpu.cx = 0;
        }

        public void if_cz(Cpu cpu)
        {
            if (cpu.cx != 0)
            {
                // This extra step, plus incrementIp, skips the next instruction when cx is
                // nonzero.
                cpu.ip++;
            }
        }

        public void sub_ab(Cpu cpu)
        {
            cpu.cx = cpu.ax - cpu.bx;
            // A negative result is clamped to 0 and flagged; sub_ac and dec_c follow the same
            // rule.
            if (cpu.cx < 0)
            {
                cpu.cx = 0;
                cpu.flag = true;
            }
        }

        public void sub_ac(Cpu cpu)
        {
            cpu.ax = cpu.ax - cpu.cx;
            if (cpu.ax < 0)
            {
                cpu.ax = 0;
                cpu.flag = true;
            }
        }

        public void inc_a(Cpu cpu)
        {
            cpu.ax = cpu.ax + 1;
        }

        public void inc_b(Cpu cpu)
        {
            cpu.bx = cpu.bx + 1;
        }

        public void inc_c(Cpu cpu)
        {
            cpu.cx = cpu.cx + 1;
        }

        public void dec_c(Cpu cpu)
        {
            cpu.cx = cpu.cx - 1;
            if (cpu.cx < 0)
            {
                cpu.cx = 0;
                cpu.flag = true;
            }
        }

        public void push_ax(Cpu cpu)
        {
            // A full ten-slot stack leaves sp unchanged and only raises the flag; the other push_*
            // methods behave the same way.
            int result = push(cpu.stack, ref cpu.sp, cpu.ax);
            if (result == -1)
                cpu.flag = true;
        }

        public void push_bx(Cpu cpu)
        {
            int result = push(cpu.stack, ref cpu.sp, cpu.bx);
            if (result == -1)
                cpu.flag = true;
        }

        public void push_cx(Cpu cpu)
        {
            int result = push(cpu.stack, ref cpu.sp, cpu.cx);
            if (result == -1)
                cpu.flag = true;
        }

        public void push_dx(Cpu cpu)
        {
            int result = push(cpu.stack, ref cpu.sp, cpu.dx);
            if (result == -1)
                cpu.flag = true;
        }

        public void pop_ax(Cpu cpu)
        {
            // On underflow pop returns -1, so the register keeps its value and the flag is raised;
            // pop_bx, pop_cx and pop_dx follow the same pattern.
            int result = pop(cpu.stack, ref cpu.sp);
            if (result != -1)
                cpu.ax = result;
            else
                cpu.flag = true;
        }

        public void pop_bx(Cpu cpu)
        {
            int result = pop(cpu.stack, ref cpu.sp);
            if (result != -1)
                cpu.bx = result;
            else
                cpu.flag = true;
        }

        public void pop_cx(Cpu cpu)
        {
            int result = pop(cpu.stack, ref cpu.sp);
            if (result != -1)
                cpu.cx = result;
            else
                cpu.flag = true;
        }

        public void pop_dx(Cpu cpu)
        {
            int result = pop(cpu.stack, ref cpu.sp);
            if (result != -1)
                cpu.dx = result;
            else
                cpu.flag = true;
        }

        /// <summary>
        /// Searches both directions for the complement of the four codes after the instruction and
        /// moves ip to the end of the nearer match, so that after incrementIp execution continues
        /// right after the matching template.
        /// </summary>
        public void jmp(Cpu cpu)
        {
            // The template itself never matches, because its complement differs from it at every
            // position.
            int[] tmpl = getArrayRange(soup, cpu.ip + 1, TEMPLATE_SIZE);//テンプレート取得
            int idxPlus = find_adr(cpu.ip, soup, tmpl, 1);
            int idxMinus = find_adr(cpu.ip, soup, tmpl, -1);
            // Example of the nearer choice: ip 100, forward match 130 and backward match 90 give
            // distances 30 and 10, so 90 is used; equal distances go forward.
            int idx;
            // Both scans visit every address in the soup, so if the forward one finds nothing the
            // backward one cannot either, and checking idxPlus alone covers both.
            if (idxPlus == -1)
            {
                cpu.flag = true;
                return;
            }
            //近い方を採用する
            if (regSoupAdr(idxPlus - cpu.ip) > regSoupAdr(cpu.ip - idxMinus))
            {
                idx = idxMinus;
            }
            else
            {
                idx = idxPlus;
            }

            // A target outside the sight window is refused with a flag, and ip is left unchanged.
            if (canSightLength(cpu, idx))
            {
                cpu.ip = idx;
            }
            else
            {
                cpu.flag = true;
            }
        }

        public void jmpb(Cpu cpu)
        {
            int[] tmpl = getArrayRange(soup, cpu.ip + 1, TEMPLATE_SIZE);//テンプレート取得
            // Searches backward only; the sight-window rule is the same as in jmp.
            int idxMinus = find_adr(cpu.ip, soup, tmpl, -1);

            if (idxMinus != -1 && canSightLength(cpu, idxMinus))
                cpu.ip = idxMinus;
            else
                cpu.flag = true;
        }

        public void mov_cd(Cpu cpu)
        {
            cpu.dx = cpu.cx;
        }

        public void mov_ab(Cpu cpu)
        {
            cpu.bx = cpu.ax;
        }

        public void mov_abi(Cpu cpu)
        {
            // The write is allowed only into an empty slot or one this Cpu owns, which includes
            // the -2 region that mal reserved. Both addresses are wrapped, so ax and bx may hold
            // unwrapped values.
            if (soup[regSoupAdr(cpu.ax)] == -1 ||
                authSoup[regSoupAdr(cpu.ax)] == cpu.index)
            {
                soup[regSoupAdr(cpu.ax)] = soup[regSoupAdr(cpu.bx)];
                // Mutation applies to the stored copy, not to the source at bx.
                copyMutation(ref soup[regSoupAdr(cpu.ax)]);
            }
            else
            {
                cpu.flag = true;
            }
        }

        public void adr(Cpu cpu)
        {
            int[] tmpl = getArrayRange(soup, cpu.ip + 1, TEMPLATE_SIZE);//テンプレート取得
            // The +1 turns the template's last slot into the address after it, and turns the
            // not-found -1 into 0, which is why 0 is tested below; a real match yields at least 4,
            // since find_adr returns a start address plus 3.
            int idxPlus = find_adr(cpu.ip, soup, tmpl, 1) + 1;
            int idxMinus = find_adr(cpu.ip, soup, tmpl, -1) + 1;
            int idx;
            if (idxPlus == 0)
            {
                cpu.flag = true;
                return;
            }
            //近い方を採用する
            if (regSoupAdr(idxPlus - cpu.ip) > regSoupAdr(cpu.ip - idxMinus))
            {
                idx = idxMinus;
            }
            else
            {
                idx = idxPlus;
            }
            if (canSightLength(cpu, idx))
            {
                cpu.ax = idx;
            }
            else
            {
                cpu.flag = true;
            }
        }

        public void adrb(Cpu cpu)
        {
            int[] tmpl = getArrayRange(soup, cpu.ip + 1, TEMPLATE_SIZE);//テンプレート取得
            // Backward-only counterpart of adr; the result goes to ax, and any failure leaves ax
            // unchanged.
            int idxMinus = find_adr(cpu.ip, soup, tmpl, -1) + 1;

            if (idxMinus != 0)
            {
                if (canSightLength(cpu, idxMinus))
                {
                    cpu.ax = idxMinus;
                }
                else
                {
                    cpu.flag = true;
                }
            }
            else
            {
                cpu.flag = true;
            }
        }

        public void adrf(Cpu cpu)
        {
            int[] tmpl = getArrayRange(soup, cpu.ip + 1, TEMPLATE_SIZE);//テンプレート取得
            // Forward-only counterpart of adr, with the same 0 sentinel and sight-window check.
            int idxPlus = find_adr(cpu.ip, soup, tmpl, 1) + 1;

            if (idxPlus != 0)
            {
                if (canSightLength(cpu, idxPlus))
                {
                    cpu.ax = idxPlus;
                }
                else
                {
                    cpu.flag = true;
                }
            }
            else
            {
                cpu.flag = true;
            }
        }

        public void call(Cpu cpu)
        {
            // The pushed value is the address of the call instruction itself; ret restores it, and
            // incrementIp then continues one slot past it.
            int result = push(cpu.stack, ref cpu.sp, cpu.ip);//スタックに帰りアドレスを積む
            if (result != -1)
            {
                // jmp reads the template after call and performs the jump, flagging on failure.
                jmp(cpu);//search代理立て
            }
            else
            {
                cpu.flag = true;
            }
        }

        public void ret(Cpu cpu)
        {
            int result = pop(cpu.stack, ref cpu.sp);
            if (result != -1)
            {
                cpu.ip = result;
            }
            else
            {
                cpu.flag = true;
            }
        }

        /// <summary>
        /// Reserves cx slots for a child. It refuses while a previous reservation is pending or cx
        /// is under 10, searches both directions for the first run of cx unowned slots and takes
        /// the nearer one inside the sight window. It returns the run's start in ax and fills the
        /// run with -2 owned by this Cpu, so mov_abi can write there.
        /// </summary>
        public void mal(Cpu cpu)
        {
            //CX値以上の長さのスペースが空いているか探して割り当てる
            if (cpu.newHead != -1 || cpu.cx < SHORTEST_CELL_SIZE)
            {
                cpu.flag = true;
                return;
            }
            int newIdx;
            int newIdxPlus = findEmptyAdr(cpu.ip, cpu.cx, 1, soup);
            int newIdxMinus = findEmptyAdr(cpu.ip, cpu.cx, -1, soup);
            // As in jmp, both scans cover the whole ring, so a forward miss means there is no free
            // run anywhere.
            if (newIdxPlus == -1)
            {
                cpu.flag = true;
                return;
            }
            //近い方を採用する
            if (regSoupAdr(newIdxPlus - cpu.ip) > regSoupAdr(cpu.ip - newIdxMinus))
            {
                newIdx = newIdxMinus;
            }
            else
            {
                newIdx = newIdxPlus;
            }

            // Only the start of the run is checked against the sight window.
            if (canSightLength(cpu, newIdx))
            {
                cpu.newHead = newIdx;
            }
            else
            {
                cpu.flag = true;
                return;
            }

            cpu.ax = cpu.newHead;
            // The child's size comes from cx. divide creates the child at newHead with newLength.
            cpu.newLength = cpu.cx;

            //領域を確保する(実行権管理用配列に実行権をインストール)
            for (int i = 0; i < cpu.newLength; i++)
            {
                // -2 marks reserved but unwritten slots, which getCodeBrush draws gray and execute
                // treats as invalid.
                soup[regSoupAdr(cpu.newHead + i)] = -2;
                authSoup[regSoupAdr(cpu.newHead + i)] = cpu.index;
            }

        }

        /// <summary>
        /// Turns the pending reservation into a new Cpu whose body is exactly the reserved run,
        /// whatever has been copied into it.
        /// </summary>
        public void divide(Cpu cpu)
        {
            //未確保領域ならcpu.newHeadは-1のはず
            if (cpu.newHead == -1)
            {
                cpu.flag = true;
                return;
            }

            //親の実行権限を剥奪
            for (int i = 0; i < cpu.newLength; i++)
            {
                // makeCell then sets every slot of the run to the child's index, so the parent
                // loses write access to it.
                authSoup[regSoupAdr(cpu.newHead + i)] = 0;
            }

            //子孫の記録情報をもとにCPU複製
            makeCell(cpu.newHead, cpu.newLength, cpu.recordIndex);

            cpu.newHead = -1;//変数は初期化して次に備える
            // newLength keeps its old value, but it is only read while newHead is not -1, and mal
            // overwrites it.
            cpu.divideCount++;
            // On the second division at the earliest, and only if not yet registered, the parent's
            // recordIndex is replaced by the value CellRecord.registCell returns; children made
            // earlier keep the value they inherited.
            if (cpu.divideCount >= 2 && !cpu.isRecord)
            {
                cpu.recordIndex = CellRecord.registCell(cpu, soup);
                cpu.isRecord = true;
            }
        }

        #region AbstractCommand
        /// <summary>
        /// Copies num codes starting at st, wrapping around the end of the soup.
        /// </summary>
        int[] getArrayRange(int[] ary,int st, int num)
        {
            int[] tmpAry = new int[num];
            for (int i = 0; i < num; i++)
                tmpAry[i] = ary[regSoupAdr(st + i)];

            return tmpAry;
        }

        /// <summary>
        /// Returns -1 and leaves sp unchanged when all slots are used, otherwise stores reg and
        /// returns 1.
        /// </summary>
        int push(int[] stack, ref int sp, int reg)
        {
            if (sp >= stack.Length)
                return -1;

            stack[sp] = reg;
            sp++;

            return 1;
        }
        /// <summary>
        /// Returns -1 on an empty stack; otherwise it lowers sp and returns the value that was on
        /// top.
        /// </summary>
        int pop(int[] stack, ref int sp)
        {
            if (sp <= 0)
                return -1;

            sp--;

            return stack[sp];
        }

        /// <summary>
        /// Scans from adr in steps of dir (+1 or -1) over SOUP_SIZE start positions and returns the
        /// end address of the first run that matches tmpl with every bit flipped. Example: template
        /// 1,1,0,0 matches codes 0,0,1,1, and a match starting at 50 returns 53.
        /// </summary>
        int find_adr(int adr, int[] soup, int[] tmpl, int dir)
        {
            foreach (int i in tmpl)
            {
                // A template containing any code other than 0 or 1 is never searched for.
                if (i != 0 && i != 1)
                    return -1;
            }

            //全体の配列長をリミットに検索
            for (int i = 0; i < SOUP_SIZE; i++)
            {
                if (isTemplateComplement(adr, soup, tmpl))
                {
                    return adr + tmpl.Length - 1;
                }
                //dirの値により+の場合+1、−の場合-1 マイナスのオーバーフロー防止
                adr = regSoupAdr(adr + dir);
            }
            return -1;
        }

        /// <summary>
        /// Scanning from adr in direction dir, returns the first address at which size consecutive
        /// slots, counted forward, are all unowned. Only ownership is checked, not soup contents,
        /// and -1 comes back if no start position works.
        /// </summary>
        int findEmptyAdr(int adr, int size, int dir,int[] soup)
        {
            for (int i = 0; i < SOUP_SIZE; i++)
            {
                if (authSoup[adr] == 0)
                {
                    bool isFind = true;
                    for (int j = 0; j < size; j++)
                    {
                        if (authSoup[regSoupAdr(adr + j)] != 0)
                        {
                            isFind = false;
                            break;
                        }
                    }
                    if (isFind)//実行権が0の領域が見つかっていたら見つけたアドレスを返す
                        return adr;
                }
                adr = regSoupAdr(adr + dir);
            }
            return -1;
        }

        /// <summary>
        /// True when each of the next tmpl.Length codes equals the template value XOR 1: 0 where
        /// the template has 1, and 1 where it has 0.
        /// </summary>
        bool isTemplateComplement(int adr, int[] soup, int[] tmpl)
        {
            for (int i = 0; i < tmpl.Length; i++)
            {
                if (soup[regSoupAdr(adr + i)] != (tmpl[i] ^ 1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adding SOUP_SIZE before % keeps the result non-negative for inputs down to -SOUP_SIZE;
        /// for example -1 gives 29999 and 30005 gives 5.
        /// </summary>
        public static int regSoupAdr(int adr)
        {
            return (adr + SOUP_SIZE) % SOUP_SIZE;
        }
        #endregion




        #region drawFunc
        /// <summary>
        /// Draws the soup row by row into a bitmap, one pixel per slot with a one-pixel left
        /// margin, rows 5 pixels apart and 4 tall. The code layer colors each slot by its code. The
        /// cell layer draws each live Cpu's body as a 3-pixel bar in its lineage color, with dark
        /// red marks at its first and last columns.
        /// </summary>
        public Bitmap getImage(int width, int height)
        {
            Bitmap bp = new Bitmap(width, height);
            int cellw = 1;
            int cellspace = 0;
            int cellh = 4;
            // With cellw 1 and cellspace 0 this is width - 2 columns; for example width 302 gives
            // 300 slots per row, so the soup takes 100 rows.
            int cellNum = (width - cellw * 2) / (cellw + cellspace);
            using (Graphics g = Graphics.FromImage(bp))
            {
                g.Clear(Color.Black);

                int cx = 0;
                // cy starts at -1 so that the increment at i = 0 puts the first slot on row 0.
                int cy = -1;

                if (isDrawCode)
                {
                    for (int i = 0; i < SOUP_SIZE; i++)
                    {
                        cx = i % cellNum;
                        if (cx == 0) cy++;
                        Brush b = getCodeBrush(soup[i]);
                        // Null brushes, returned for empty slots and codes outside the table,
                        // leave the background black.
                        if (b != null)
                            g.FillRectangle(b, (cx + 1) * (cellw + cellspace), (cy + 1) * (cellh + 1), cellw, cellh);
                    }
                }

                //--描画--
                if (isDrawCell)
                {
                    foreach (Cpu cpu in cpuGroup)
                    {
                        if (cpu.head != -1 && cpu.length != -1)
                        {
                            // Row and column of the body's first and last slot, using the same
                            // cellNum layout as the code layer.
                            int xSt = cpu.head % cellNum;
                            int ySt = cpu.head / cellNum;
                            int xEd = (cpu.head + cpu.length - 1) % cellNum;
                            int yEd = (cpu.head + cpu.length - 1) / cellNum;
                            Rectangle rect = new Rectangle((xSt + 1) * (cellw + cellspace), (ySt + 1) * (cellh + 1),
                                (xEd - xSt + 1) * (cellw + cellspace), cellh + 1 - 2);
                            Brush b = new SolidBrush(CellRecord.getColor(cpu.recordIndex));
                            if (ySt == yEd)//折り返し未発生の場合
                            {
                                g.FillRectangle(b, rect);
                            }
                            else//折り返し発生の場合
                            {
                                Rectangle rect2 = new Rectangle((0 + 1) * (cellw + cellspace), (yEd + 1) * (cellh + 1),
                                    (xEd + 1) * (cellw + cellspace), cellh + 1 - 2);
                                // When the body crosses a row end, the first bar runs to the right
                                // edge and rect2 covers the end row from column 0 to xEd.
                                rect.Width = width - (cellw + cellspace) - rect.X;
                                g.FillRectangle(b, rect);
                                g.FillRectangle(b, rect2);
                            }
                            g.DrawLine(Pens.DarkRed,
                                (xSt + 1) * (cellw + cellspace), (ySt + 1) * (cellh + 1) - 1,
                                (xSt + 1) * (cellw + cellspace), (ySt + 2) * (cellh + 1) - 2);
                            g.DrawLine(Pens.DarkRed,
                                (xEd + 1) * (cellw + cellspace), (yEd + 1) * (cellh + 1) - 1,
                                (xEd + 1) * (cellw + cellspace), (yEd + 2) * (cellh + 1) - 2);
                            // The SolidBrush is created for each Cpu and must be disposed here;
                            // the shared Brushes and Pens are not disposed.
                            b.Dispose();

                        }
                    }
                }
            }
            return bp;
        }
        /// <summary>
        /// Returns shared system brushes, so callers must not dispose them; -1 and unknown codes
        /// give null.
        /// </summary>
        public static Brush getCodeBrush(int code)
        {
            switch (code)
            {
                case 0: return Brushes.Green;
                case 1: return Brushes.LightGreen;
                case 2: return Brushes.Aqua;
                case 3: return Brushes.Aqua;
                case 4: return Brushes.Aqua;
                case 5: return Brushes.Aqua;
                case 6: return Brushes.Aqua;
                case 7: return Brushes.Aqua;
                case 8: return Brushes.Blue;
                case 9: return Brushes.Blue;
                case 10: return Brushes.Blue;
                case 11: return Brushes.LightBlue;
                case 12: return Brushes.LightPink;
                case 13: return Brushes.LightPink;
                case 14: return Brushes.LightPink;
                case 15: return Brushes.LightPink;
                case 16: return Brushes.Pink;
                case 17: return Brushes.Pink;
                case 18: return Brushes.Pink;
                case 19: return Brushes.Pink;
                case 20: return Brushes.DarkViolet;
                case 21: return Brushes.Violet;
                case 22: return Brushes.LightYellow;
                case 23: return Brushes.Yellow;
                case 24: return Brushes.Aqua;
                case 25: return Brushes.Aqua;
                case 26: return Brushes.Aqua;
                case 27: return Brushes.Brown;
                case 28: return Brushes.Brown;
                case 29: return Brushes.Orange;
                case 30: return Brushes.Purple;
                case 31: return Brushes.DarkRed;
                case -2: return Brushes.Gray;      //確保済みで未書込の領域

                default: return null;

            }
        }

        /// <summary>
        /// Names each code in the same order as the switch in execute; anything else, including -1
        /// and -2, gives "--".
        /// </summary>
        private string getCodeName(int code)
        {
            switch (code)
            {
                case 0: return "nop_0";
                case 1: return "nop_1";
                case 2: return "not0";
                case 3: return "sh1";
                case 4: return "zero";
                case 5: return "if_cz";
                case 6: return "sub_ab";
                case 7: return "sub_ac";
                case 8: return "inc_a";
                case 9: return "inc_b";
                case 10: return "inc_c";
                case 11: return "dec_c";
                case 12: return "push_ax";
                case 13: return "push_bx";
                case 14: return "push_cx";
                case 15: return "push_dx";
                case 16: return "pop_ax";
                case 17: return "pop_bx";
                case 18: return "pop_cx";
                case 19: return "pop_dx";
                case 20: return "jmp";
                case 21: return "jmpb";
                case 22: return "call";
                case 23: return "ret";
                case 24: return "mov_cd";
                case 25: return "mov_ab";
                case 26: return "mov_abi";
                case 27: return "adr";
                case 28: return "adrb";
                case 29: return "adrf";
                case 30: return "mal";
                case 31: return "divide";

                default: return "--";
            }
        }
        #endregion
        #region DebugFunc
        /// <summary>
        /// After mainExe returns, this includes the children admitted that turn and excludes the
        /// reaped cell.
        /// </summary>
        public int getCpuNum()
        {
            return cpuGroup.Count;
        }
        #endregion
    }
}
