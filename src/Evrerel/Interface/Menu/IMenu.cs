namespace Evrerel.Interface.Menu
{
    //
    // IMenu
    //
    // Declares a runtime specifc runtime menu (Mobile, On Web builds)
    // for enabling platform specific features.
    //
    public interface IMenu
    {
        void OpenItem(string name);

        /// <summary>
        /// OpenItem and OpenMarket each take one string, and Share takes none.
        /// </summary>
        void OpenMarket(string path);

        void Share();
    }
}
