namespace Valtatro.Golf.GUI.SmallWorlds
{
	public interface ISmallWorldsModel
	{
		bool ShowDialog { get; set; }
	}
}
