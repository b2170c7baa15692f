namespace Legal.FENROBEX.Tokinet.TestServer
{
    public class MtsShinseiAnken
    {
    }
}
