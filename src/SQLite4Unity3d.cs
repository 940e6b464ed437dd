// SQLite4Unity3d is sqlite-net under another name: the NuGet package sqlite-net-pcl serves it as the
// namespace SQLite (a global using in Game.csproj), and this keeps the scripts' using line valid.
namespace SQLite4Unity3d { }
