/*
 * Describes a whole registration task. Subclasses supply the list of object descriptions, the
 * index of the master object and the registration type. This base class adds lookup by name and an
 * indexer on top of those members. It also holds three task-wide flags: whether to create
 * low-resolution point clouds, whether to keep the current progress, and the flag exposed as
 * AutoFinalize.
 */
namespace MultiViewRegistration
{
    using System.Runtime.InteropServices;

    public abstract class RegistrationTaskDesc
    {
        private bool m_bCreateLowResPointClouds;
        private bool m_bKeepCurrentProgress;
        private bool m_bSkipCheckIfEmpty;

        public RegistrationTaskDesc()
        {
            // By default low-resolution point clouds are created and the other two flags are off.
            this.m_bCreateLowResPointClouds = true;
            this.m_bSkipCheckIfEmpty = false;
            this.m_bKeepCurrentProgress = false;
        }

        public abstract int GetMasterObjectIndex();
        public abstract int GetNumberOfRegistrationObjects();
        public abstract MVRRegistrationType GetRegistrationType();
        /// <summary>
        /// A linear search that asks for the count on every pass and uses ordinal string equality.
        /// With duplicate names it returns the first match. A null objName matches an object whose
        /// name is null. It returns -1 when nothing matches.
        /// </summary>
        public virtual int IndexOfObject(string objName)
        {
            for (int i = 0; i < this.GetNumberOfRegistrationObjects(); i++)
            {
                if (this.GetRegistrationObject(i).ObjectName == objName)
                {
                    return i;
                }
            }
            return -1;
        }

        public RegistrationObjectDesc GetRegistrationObject(string name)
        {
            int index = this.IndexOfObject(name);
            // Returns null instead of throwing when the name is not found.
            return ((index > -1) ? this.GetRegistrationObject(index) : null);
        }

        public abstract RegistrationObjectDesc GetRegistrationObject(int index);
        public bool CreateLowResPointClouds
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get => 
                this.m_bCreateLowResPointClouds;
            [param: MarshalAs(UnmanagedType.U1)]
            set => 
                this.m_bCreateLowResPointClouds = value;
        }

        public bool KeepCurrentProgress
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get => 
                this.m_bKeepCurrentProgress;
            [param: MarshalAs(UnmanagedType.U1)]
            set => 
                this.m_bKeepCurrentProgress = value;
        }

        /// <summary>
        /// This property reads and writes m_bSkipCheckIfEmpty, which defaults to false.
        /// </summary>
        public bool AutoFinalize
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get => 
                this.m_bSkipCheckIfEmpty;
            [param: MarshalAs(UnmanagedType.U1)]
            set => 
                this.m_bSkipCheckIfEmpty = value;
        }

        /// <summary>
        /// Shorthand for GetRegistrationObject(int). Range checks are left to the subclass.
        /// </summary>
        public RegistrationObjectDesc this[int index] =>
            this.GetRegistrationObject(index);
    }
}
