namespace Evrerel.Interface.Menu
{
    // <summary>
    // Provides basic level menu that 
    //  exposes platform specific features 
    // </summary>
    public interface IMenuProvider
    {
        /// <summary>
        /// Returns the whole MenuDefinition in a single call.
        /// </summary>
        MenuDefinition GetMenu();
    }
}
