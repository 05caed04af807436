/*
 * Empty class; CSharpSourlet.Init stores an instance and exposes it through Config.
 */
namespace Cysadex.CodeGenerate
{
    public class SourletConfig
    {
    }
}
