    static partial class DefineConstants
    {

        /// <summary>
        /// Two parallel series of four values, with matching entries equal: 0, 30, 60, 180.
        /// </summary>
        public const int startwinkel1 = 0;
        public const int startwinkel2 = 30;
        public const int startwinkel3 = 60;
        public const int startwinkel4 = 180;

        public const int zielwinkel1 = 0;
        public const int zielwinkel2 = 30;
        public const int zielwinkel3 = 60;
        public const int zielwinkel4 = 180;

		/// <summary>
		/// Default user name value.
		/// </summary>
		public const string ACT_XML_DEFAUL_USER = "Guest";
		public const string ACT_XML_SEC_KEY = "SEC_KEY_PLACEHOLDER";

        // имена тегов XML-файла с параметрами механики  
		public const string ACT_XML_HEADER = "Activity";					// заголовок 
		public const string ACT_XML_USER_BLCK = "Users"; 					// блок пользовательских установок
		public const string ACT_XML_USER = "User";							// пользователь
		public const string ACT_XML_NAME = "Name";							// параметр - имя пользователя
		public const string ACT_XML_USERINFO = "Data";						// установки
		public const string ACT_XML_MOTORCTRL = "MotorControl";				// группа параметров 
		public const string ACT_XML_MOTORCONFIG = "Configuration";			// диапазоны перемещени€ мани-штатива
		/// <summary>
		/// Attribute names of the Configuration element, read by readMotorNullPosInfo and rewritten
		/// by updateConfig in MotorInfoDat. The value "TX" is shared with ACT_XML_MOTORPOS_TX, but
		/// the two apply to different elements.
		/// </summary>
		public const string ACT_XML_T0X = "TX";
		public const string ACT_XML_T0Y = "TY";
		public const string ACT_XML_WT0 = "WT";
		public const string ACT_XML_WE0 = "WE";
		public const string ACT_XML_WH0 = "WH";
		public const string ACT_XML_WW0 = "WW";
		public const string ACT_XML_Elevator0 = "Elevator";
		public const string ACT_XML_DT = "DT";
		public const string ACT_XML_LE = "LE";
		/// <summary>
		/// Listed among the names readMotorNullPosInfo searches, but it has no case there, so its
		/// value is read past and not stored.
		/// </summary>
		public const string ACT_XML_COM = "COM";
		public const string ACT_XML_PRESCAN = "Prescan";
		public const string ACT_XML_PRESCAN_W = "W";
		public const string ACT_XML_PRESCAN_H = "H";
		/// <summary>
		/// Each element with this tag becomes one SNamedPosition; the constants after it are the
		/// attribute names inside that element.
		/// </summary>
		public const string ACT_XML_MORORPOS = "Position"; 
		public const string ACT_XML_MOTORPOSNAME = "Name"; 
		public const string ACT_XML_MOTORPOS_TX = "TX"; 
		public const string ACT_XML_MOTORPOS_TY = "TY"; 
		public const string ACT_XML_MOTORPOS_WH = "WH"; 
		/// <summary>
		/// Attributes of the Camerafield element, read by readCameraField and rewritten by
		/// updateCameraField.
		/// </summary>
		public const string ACT_XML_CAMERAFIELD = "Camerafield"; 
		public const string ACT_XML_CAMERAF_DX = "dX"; 
		public const string ACT_XML_CAMERAF_DY = "dY"; 
		/// <summary>
		/// Matched in exactly this spelling both when reading and when writing, so the file must
		/// use it too.
		/// </summary>
		public const string ACT_XML_CAMERAF_WIDTH = "Wigth"; 
		public const string ACT_XML_CAMERAF_HEIGHT = "Height"; 

		public const int ACT_XML_ACCSES_LEN = 2;
		public const int ACT_XML_PASSWORD_LEN = 10;

		/// <summary>
		/// Tag and attribute names for two coefficient points and two plain points.
		/// </summary>
		public const string ACT_2D3D_POSCOEFF = "Coefficients";
		public const string ACT_2D3D_PX1 = "PX1";
		public const string ACT_2D3D_PY1 = "PY1";
		public const string ACT_2D3D_PX2 = "PX2";
		public const string ACT_2D3D_PY2 = "PY2";
		public const string ACT_2D3D_X1 = "X1";
		public const string ACT_2D3D_Y1 = "Y1";
		public const string ACT_2D3D_X2 = "X2";
		public const string ACT_2D3D_Y2 = "Y2";
	}
