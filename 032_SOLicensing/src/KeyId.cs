namespace SO.Licensing
{
    /// <summary>
    /// The passwords that authorized EEPROM writes are made with; the value is the one the
    /// RenmeTix access sentinel writes the software usage timestamp with.
    /// </summary>
    public static class KeyId
    {
        public const string EEPROMForAuthenticatedDevice = "0307";
    }
}
