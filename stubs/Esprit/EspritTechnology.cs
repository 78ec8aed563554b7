// Stand-in for the ESPRIT API: the technology types of EspritTechnology that the project names.
namespace EspritTechnology
{
    public interface ITechnology
    {
    }
}
