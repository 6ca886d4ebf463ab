// Stand-in for the MiLib library, which no registry here serves: the one type this project names.
namespace MiLib.Domain
{
    public interface IMiLibResponseStatusDto
    {
    }
}
