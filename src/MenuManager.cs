/*
 * Defines full-screen menus and a manager that holds the active one. Each Menu draws its
 * background texture stretched over the screen and turns gamepad state from InputManager into a
 * MenuAction. MenuManager forwards Draw and HandleInput to the menu set by LaunchMenu. The shared
 * menu instances live in MenuManager's static fields.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace BradaDex
{
    public class Menu {
        
        /// <summary>
        /// Index into Globals.gTextureManager.mTextures, so that texture must be loaded before any
        /// Draw.
        /// </summary>
        public TextureManager.TextureType mBGImage = TextureManager.TextureType.white;

        public virtual MenuManager.MenuAction HandleInput(GameTime gameTime)
        {
            return MenuManager.MenuAction.None;
        }
        public virtual void Draw(SpriteBatch spriteBatch)
        {
            Rectangle destinationRectangle = new Rectangle(0, 0, Globals.gScreenWidth, Globals.gScreenHeight);
            // With NonPremultiplied blending, the 0.7 alpha draws the background 70% opaque and
            // tinted magenta.
            Color tintColor = new Color(Color.Magenta, 0.7f);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(Globals.gTextureManager.mTextures[(int)mBGImage], destinationRectangle, tintColor);
            spriteBatch.End();
            
        }
    }

    public class PauseMenu : Menu
    {
        public PauseMenu()
        {
            mBGImage = TextureManager.TextureType.pause_menu;
        }

        public override MenuManager.MenuAction HandleInput(GameTime gameTime)
        {
            GamePadState currGamePadState = InputManager.sCurrGamePadState;
            GamePadState lastGamePadState = InputManager.sLastGamePadState;

            // Comparing with the last state acts only on the frame a button goes down, so holding
            // A returns ContinueGame once.
            if (currGamePadState.Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                lastGamePadState.Buttons.A == Microsoft.Xna.Framework.Input.ButtonState.Released)
            {
                return MenuManager.MenuAction.ContinueGame;
            }
            else if (currGamePadState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                lastGamePadState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Released)
            {
                return MenuManager.MenuAction.ExitLevel;
            }
            else if (currGamePadState.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed &&
                currGamePadState.Buttons.B == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
            {
                // Reached only when neither A nor B was newly pressed. ExitGame therefore needs
                // Start down while B is still held from an earlier frame, and unlike A and B it
                // fires on every frame both are held.
                return MenuManager.MenuAction.ExitGame;
            }
            else
            {
                return MenuManager.MenuAction.None;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Rectangle destinationRectangle = new Rectangle(0, 0, Globals.gScreenWidth, Globals.gScreenHeight);
            // Drawn 90% opaque with no tint.
            Color tintColor = new Color(Color.White, 0.9f);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(Globals.gTextureManager.mTextures[(int)mBGImage], destinationRectangle, tintColor);
            spriteBatch.End();

        }

    }

    /// <summary>
    /// Keeps all PauseMenu input and drawing and only swaps the background texture.
    /// </summary>
    public class PauseMenu01 : PauseMenu
    {
        public PauseMenu01()
        {
            mBGImage = TextureManager.TextureType.pause_menu01;
        }

    }

    public class StartMenu : Menu
    {
        public StartMenu()
        {
            mBGImage = TextureManager.TextureType.title;
        }

        public override MenuManager.MenuAction HandleInput(GameTime gameTime)
        {
            GamePadState currGamePadState = InputManager.sCurrGamePadState;
            GamePadState lastGamePadState = InputManager.sLastGamePadState;

            // No edge check: holding Start returns ContinueGame on every frame.
            if (currGamePadState.Buttons.Start == Microsoft.Xna.Framework.Input.ButtonState.Pressed)
            {
                return MenuManager.MenuAction.ContinueGame;
            }
            else
            {
                return MenuManager.MenuAction.None;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Rectangle destinationRectangle = new Rectangle(0, 0, Globals.gScreenWidth, Globals.gScreenHeight);
            Color tintColor = Color.White;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(Globals.gTextureManager.mTextures[(int)mBGImage], destinationRectangle, tintColor);
            spriteBatch.End();

        }

    }

    public class MenuManager
    {
        public enum MenuAction
        {
            None,
            ContinueGame,
            ExitGame,
            ExitLevel,
        }

        private Menu mCurrentMenu;

        /// <summary>
        /// Created once when the MenuManager type is initialized and shared by every instance; pass
        /// one to LaunchMenu to show it.
        /// </summary>
        public static StartMenu sStartMenu = new StartMenu();
        public static PauseMenu sPauseMenu = new PauseMenu();
        public static PauseMenu sPauseMenu01 = new PauseMenu01();

        /// <summary>
        /// Each construction replaces the static instance, so GetMenuManager returns the most
        /// recently built manager, or null before any is built.
        /// </summary>
        public MenuManager() {
            sMenuManager = this;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // When no menu has been launched, or null was passed to LaunchMenu, nothing is drawn
            // and HandleInput returns None.
            if (mCurrentMenu == null)
            {
                return;
            }

            mCurrentMenu.Draw(spriteBatch);
        }

        public MenuAction HandleInput(GameTime gameTime)
        {
            if (mCurrentMenu == null) {
                return MenuAction.None;
            }

            return mCurrentMenu.HandleInput(gameTime);
            
        }

        public void LaunchMenu(Menu menu) {
            mCurrentMenu = menu;
        }

        private static MenuManager sMenuManager = null;
        public static MenuManager GetMenuManager()
        {
            return sMenuManager;
        }
    }



}
