/*
 * Two socket directions.
 */
namespace Doozy.Engine.Nody.Models
{
    public enum SocketDirection
    {
        Input,
        Output
    }
}
