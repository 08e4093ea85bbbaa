namespace Evrerel.Interface.Menu
{
    // <summary>
    // Utility for creating controls and assigning to parent transforms
    // </summary>
	public interface IMenuBuilder
	{
        /// <summary>
        /// When omitted, parent defaults to null and isEnabled to true.
        /// </summary>
        T Create<T>(string path, Control parent = null, bool isEnabled = true) where T : Control;
	}
}
