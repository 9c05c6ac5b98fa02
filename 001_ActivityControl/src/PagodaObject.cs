using System;

namespace ActivityControl
{
    /// <summary>
    /// An object (scan or mesh) held by the scan-processing library under its handle; disposing
    /// it deletes the object there.
    /// </summary>
    public sealed class PagodaObject : IDisposable
    {
        public PagodaObject(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public void Dispose()
        {
            PagodaLibWrapper.PAGDLL_DeleteObject(Id);
        }
    }
}
