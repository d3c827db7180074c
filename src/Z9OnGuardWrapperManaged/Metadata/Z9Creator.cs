using System;
using System.Runtime.InteropServices;
using Z9Connection;

namespace Z9OnGuardWrapperManaged.Metadata
{
    /// <summary>
    /// The handle that the native side holds; engine is the GC handle of its engine.
    /// </summary>
    public struct t_z9_creator
    {
        public IntPtr engine;
    }

    public class Z9Creator
    {
        unsafe public t_z9_creator* Create()
        {
            t_z9_creator* creator = (t_z9_creator*)Marshal.AllocHGlobal(sizeof(t_z9_creator));
            creator->engine = GCHandle.ToIntPtr(GCHandle.Alloc(new SpCoreEngine()));
            return creator;
        }

        unsafe public SpCoreEngine Engine(t_z9_creator* creator)
        {
            return (SpCoreEngine)GCHandle.FromIntPtr(creator->engine).Target;
        }
    }
}
