// Stand-in for Pathfinding.Serialization.JsonFx (the JSON library bundled with the A* Pathfinding Project): the scripts only name it in a using.
namespace Pathfinding.Serialization.JsonFx
{
}
