// 高级参数页（advanceControl）与调试参数页（debugControl），寄存器见 ParaPage.Pages
using iConfig.Models;

namespace iConfig.Usercontrol
{
    // advanceControl / debugControl 用 using iConfig.Usercontrol 解析这些名字
    public class ucModbus : ParaPage
    {
        /// <summary>
        /// Each subclass only fixes its type name, which ParaPage looks up in Pages; renaming a
        /// class without its key makes construction throw KeyNotFoundException. ucModbus has a
        /// ucModbus_new key, so new-type devices get 31640-31641 instead.
        /// </summary>
        public ucModbus(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucCompara : ParaPage
    {
        /// <summary>
        /// There is no ucCompara_new key, so new-type devices still get 31702-31703 here.
        /// newCompara is the separate page for 31642-31643.
        /// </summary>
        public ucCompara(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newCompara : ParaPage
    {
        public newCompara(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucBank : ParaPage
    {
        public ucBank(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucEnter : ParaPage
    {
        public ucEnter(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucEtodayPara : ParaPage
    {
        /// <summary>
        /// The table offsets 0 and 1 are added to reg, so reg 31712 gives the block 31712-31713. No
        /// ucEtodayPara_new entry exists, so new-type devices use the same entry with whatever base
        /// the caller passes.
        /// </summary>
        public ucEtodayPara(int maddr, Device mdev, int reg) : base(maddr, mdev, null, reg) { }
    }

    public class ucPVD : ParaPage
    {
        public ucPVD(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucPVD2 : ParaPage
    {
        /// <summary>
        /// With no _new entry, this page always uses 31716-31717.
        /// </summary>
        public ucPVD2(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucAFD : ParaPage
    {
        public ucAFD(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucDI : ParaPage
    {
        public ucDI(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucDO : ParaPage
    {
        public ucDO(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucPvdAfd : ParaPage
    {
        public ucPvdAfd(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucXB : ParaPage
    {
        public ucXB(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucLDL : ParaPage
    {
        public ucLDL(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucPID : ParaPage
    {
        public ucPID(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newPID : ParaPage
    {
        public newPID(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucBoost : ParaPage
    {
        public ucBoost(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucMPPT : ParaPage
    {
        public ucMPPT(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newMPPT : ParaPage
    {
        public newMPPT(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newRatePower : ParaPage
    {
        public newRatePower(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucDebugAdvance : ParaPage
    {
        /// <summary>
        /// Three gains at 31656-31658 are each scaled by 0.001, so a raw 1500 shows as 1.5.
        /// </summary>
        public ucDebugAdvance(int maddr, Device mdev) : base(maddr, mdev) { }
    }
}
