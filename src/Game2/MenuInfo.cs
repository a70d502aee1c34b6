/*
 * Holds one ContentManager for menu assets rooted at "Content", built when the class initializes,
 * which needs GameInfo's ScreenManager to exist by then; Unload releases everything it loaded.
 */
using Microsoft.Xna.Framework.Content;

namespace Game2
{
    public sealed class MenuInfo
    {
        public ContentManager menuContent;
        private MenuInfo()
        {
            menuContent = new ContentManager(GameInfo.Instance.ScreenManager.Game.Services);
            menuContent.RootDirectory = "Content";
        }
        public void Unload()
        {
            menuContent.Unload();
        }

        private static readonly MenuInfo instance = new MenuInfo();

        public static MenuInfo Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
