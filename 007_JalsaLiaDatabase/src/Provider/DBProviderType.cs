namespace JalsaLia.Database.Provider
{
    /// <summary>
    /// Database access configured for a connection: the values of the DAConfig and provider map
    /// entries (ADOSQL70 for SQL Server, DAOJET36 for Jet/Access).
    /// </summary>
    public enum DBProviderType
    {
        NotSpecified,
        AdoSQL70,
        DaoJet36
    }
}
