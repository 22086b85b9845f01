// Plugin API: the interfaces a plugin class implements. The host creates every public class in
// Plugins\*.dll that implements IBasePlugin; command and resident plugins get a Scene and a button.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MikuMikuPlugin
{
	public interface IBasePlugin
	{
		Guid GUID { get; }
		string Description { get; }
		IWin32Window ApplicationForm { get; set; }
		void Dispose();
	}

	public interface IButtonPlugin : IBasePlugin
	{
		string Text { get; }
		string EnglishText { get; }
		Image Image { get; }
		Image SmallImage { get; }
	}

	public interface IHaveScenePlugin : IBasePlugin
	{
		Scene Scene { get; set; }
	}

	// Run is called when the plugin's button is pressed; set e.Cancel to leave the project unchanged.
	public interface ICommandPlugin : IButtonPlugin, IHaveScenePlugin
	{
		void Run(CommandArgs e);
	}

	// Update is called once per frame while the plugin is switched on.
	public interface IResidentPlugin : IButtonPlugin, IHaveScenePlugin
	{
		void Initialize();
		void Enabled();
		void Disabled();
		void Update(float Frame, float elapsedTime);
	}

	public interface ICanSavePlugin : IBasePlugin
	{
		Stream OnSaveProject();
		void OnLoadProject(Stream stream);
	}

	public interface IHaveUserControl : IButtonPlugin
	{
		UserControl CreateControl();
	}
}
