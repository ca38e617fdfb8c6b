namespace WMPREVIEWLib
{

    using System.Runtime.InteropServices;

    internal sealed partial class _ISourceEvent_EventProvider
    {

        /// <summary>
        /// Called by Dispose. Every helper still listed is unadvised and the connection point is
        /// released, as the last remove does, so a later add runs Init again. With nothing advised
        /// it does nothing.
        /// </summary>
        public void Finalize()
        {
            lock (this)
            {
                if ((m_ConnectionPoint == null))
                {
                    return;
                }
                foreach (_ISourceEvent_SinkHelper tmp_SinkHelper in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(tmp_SinkHelper.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
