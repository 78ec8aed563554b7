// Stand-in for the ESPRIT API: the technology editing provider of ESPRIT.Utechno that the project names.
namespace ESPRIT.Utechno
{
    public class Provider
    {
    }
}
