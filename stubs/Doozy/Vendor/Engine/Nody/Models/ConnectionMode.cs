namespace Doozy.Engine.Nody.Models
{
    /// <summary>
    /// Override is 0, so it is the default mode.
    /// </summary>
    public enum ConnectionMode
    {
        Override,   //output connections will override any other connection
        Multiple    //output connections will allow multiple connections
    }
}
