// Stand-in for Il2CppInterop: as in IL2CPP, an object is native memory that starts with the
// pointer of its class, and a managed wrapper holds the pointer to that memory.
using System;
using System.Runtime.InteropServices;

namespace Il2CppInterop.Runtime
{
    /// <summary>
    /// Holds the native class pointer of the wrapper type <typeparamref name="T"/>.
    /// </summary>
    public static class Il2CppClassPointerStore<T>
    {
        /// <summary>
        /// The class pointer, one distinct address a type.
        /// </summary>
        public static IntPtr NativeClassPtr = Marshal.AllocHGlobal(1);
    }
}

namespace Il2CppInterop.Runtime.InteropTypes
{
    /// <summary>
    /// A managed wrapper of a native object.
    /// </summary>
    public class Il2CppObjectBase
    {
        /// <summary>
        /// Wraps the native object at <paramref name="pointer"/>.
        /// </summary>
        public Il2CppObjectBase(IntPtr pointer)
        {
            Pointer = pointer;
        }

        /// <summary>
        /// The native object.
        /// </summary>
        public IntPtr Pointer { get; }

        /// <summary>
        /// The class pointer that the native object starts with.
        /// </summary>
        public IntPtr ObjectClass => Marshal.ReadIntPtr(Pointer);

        /// <summary>
        /// Allocates a native object of class <typeparamref name="T"/> with room for
        /// <paramref name="fieldBytes"/> bytes of fields after its class pointer.
        /// </summary>
        protected static IntPtr Allocate<T>(int fieldBytes)
        {
            var pointer = Marshal.AllocHGlobal(IntPtr.Size + fieldBytes);
            Marshal.WriteIntPtr(pointer, Il2CppClassPointerStore<T>.NativeClassPtr);
            return pointer;
        }
    }
}
