/*
 * Holds what aligning a source object to a master object needs: both descriptors, their viewer
 * objects if any, and a native ICP handle that starts out null with both GIDs at zero.
 */
namespace MultiViewRegistration {
	public class RoughAlignmentICP
	{
		public unsafe RoughAlignmentICP(RegistrationObjectDesc source, RegistrationObjectDesc master, ViewerObject voSource, ViewerObject voMaster)
		{
			m_source = source;
			m_master = master;
			m_voSource = voSource;
			m_voMaster = voMaster;

			m_icp = null;
			m_sourceGID = 0;
			m_masterGID = 0;
		}

		/// <summary>
		/// For use without a viewer; both viewer objects stay null.
		/// </summary>
		public unsafe RoughAlignmentICP(RegistrationObjectDesc source, RegistrationObjectDesc master)
		{
			m_source = source;
			m_master = master;
			m_voSource = null;
			m_voMaster = null;

			m_icp = null;
			m_sourceGID = 0;
			m_masterGID = 0;
		}

		private int m_sourceScanID, m_masterScanID;
		private RegistrationObjectDesc m_source, m_master;
		private ViewerObject m_voSource, m_voMaster;
		private unsafe SO_Registration.IICP* m_icp;
		private int m_sourceGID, m_masterGID;
	}
}
