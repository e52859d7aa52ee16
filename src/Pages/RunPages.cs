// 运行参数页（runparaControl，寄存器见 ParaPage.Pages）
using iConfig.Models;
using iConfig.Usercontrol;

namespace iConfig.Usercontrol
{
    // runparaControl 用全名 iConfig.Usercontrol.*
    public class ucYG : ParaPage
    {
        /// <summary>
        /// This takes a base register because its entry holds offsets 0 and 1. There is no ucYG_new
        /// entry, so new-type devices use the same entry with the base the caller passes.
        /// </summary>
        public ucYG(int maddr, Device mdev, int reg) : base(maddr, mdev, null, reg) { }
    }

    public class ucSpeedControl : ParaPage
    {
        /// <summary>
        /// This is always 31170-31172. The new-protocol block belongs to the separate
        /// newSpeedControl class, since no ucSpeedControl_new key exists.
        /// </summary>
        public ucSpeedControl(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newSpeedControl : ParaPage
    {
        public newSpeedControl(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucErrorUp : ParaPage
    {
        /// <summary>
        /// Like ucYG, this uses offsets 0 and 1 from the given register: a flag, then a time in
        /// seconds.
        /// </summary>
        public ucErrorUp(int maddr, Device mdev, int reg) : base(maddr, mdev, null, reg) { }
    }

    public class ucWG : ParaPage
    {
        public ucWG(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newWG : ParaPage
    {
        public newWG(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucRunTime : ParaPage
    {
        /// <summary>
        /// This is the one page in this group with a _new key, so new-type devices move to
        /// 31611-31612.
        /// </summary>
        public ucRunTime(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class Uadjust : ParaPage
    {
        /// <summary>
        /// A single register at the given base is scaled by 0.1 V, so a raw 2300 shows 230.
        /// </summary>
        public Uadjust(int maddr, Device mdev, int reg) : base(maddr, mdev, null, reg) { }
    }

    public class ucLVRT : ParaPage
    {
        public ucLVRT(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newLVRT : ParaPage
    {
        public newLVRT(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucFrequenceL : ParaPage
    {
        public ucFrequenceL(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newFrequenceL : ParaPage
    {
        public newFrequenceL(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucEnetControl : ParaPage
    {
        public ucEnetControl(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newEnetControl : ParaPage
    {
        public newEnetControl(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucIslandActive : ParaPage
    {
        public ucIslandActive(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucIslandDetect : ParaPage
    {
        public ucIslandDetect(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newIslandActive : ParaPage
    {
        public newIslandActive(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newIslandDetect : ParaPage
    {
        public newIslandDetect(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newErrorMask : ParaPage
    {
        /// <summary>
        /// Both masks are flag registers, each read as checked only for 0xAA.
        /// </summary>
        public newErrorMask(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucHVRT : ParaPage
    {
        /// <summary>
        /// Its only entry is 31616-31618, inside the new-protocol range.
        /// </summary>
        public ucHVRT(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucISO : ParaPage
    {
        public ucISO(int maddr, Device mdev) : base(maddr, mdev) { }
    }
}

namespace iConfig.NewUserControl
{
    // runparaControl 用全名 iConfig.NewUserControl.*
    public class eNetProtect : ParaPage
    {
        /// <summary>
        /// These live in a second namespace but share the same base, and each key is still the bare
        /// class name, so the namespace does not affect which registers are used.
        /// </summary>
        public eNetProtect(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class uc10minute : ParaPage
    {
        public uc10minute(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class ucErrorRestore : ParaPage
    {
        public ucErrorRestore(int maddr, Device mdev) : base(maddr, mdev) { }
    }

    public class newISO : ParaPage
    {
        public newISO(int maddr, Device mdev) : base(maddr, mdev) { }
    }
}
