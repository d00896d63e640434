// Stand-in for PetaPoco's TableInfo (not served): the type that the project's IMapper
// (QuareTix.MeteoSyn/PetaPoco/PetaPoco.cs) names. Nothing in the project implements IMapper or reads a
// TableInfo, so it carries no members.
namespace PetaPoco
{
    public class TableInfo
    {
    }
}
