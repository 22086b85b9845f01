/*
 * Loads a plugin assembly from a path and presents its plugin class through one object that
 * implements every plugin interface. The constructor instantiates matching classes, records which
 * interfaces they implement as PluginType flags, and keeps a typed reference for each. Each
 * forwarded member first sets the static ProcessingProxy to this proxy, so during any plugin call
 * it names the plugin being called.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using MikuMikuPlugin;
using SlimDX;
using PluginInterface = MikuMikuPlugin;


namespace MikuMikuMoving
{
	class PluginProxy : MarshalByRefObject, ICommandPlugin, IButtonPlugin, IHaveScenePlugin, IResidentPlugin
		, IHaveUserControl, ICanSavePlugin {

		/// <summary>
		/// The instance and typed references stay null when no class matches or an interface is not
		/// implemented; calling a member for such an interface then throws.
		/// </summary>
		private MikuMikuPlugin.IBasePlugin instance = null;
		private ICommandPlugin commandplugin = null;
		private IResidentPlugin residentplugin = null;
		private IButtonPlugin buttonplugin = null;
		private IHaveScenePlugin sceneplugin = null;
		private ICanSavePlugin canseveplugin = null;
		private IHaveUserControl havectrlplugin = null;

		public PluginType PluginType { get; protected set; }
		public Boolean Enable{ get; set; }

		public static PluginProxy ProcessingProxy { get; protected set; }

		public PluginProxy( String path ) {
			// ProcessingProxy is set before loading, so the plugin constructors run with it
			// already pointing at this proxy.
			ProcessingProxy = this;
			this.PluginType = PluginType.None;
			try {
				Assembly assembly = Assembly.LoadFrom( path );

				foreach ( Type type in assembly.GetTypes() ) {
					// Only public, concrete classes implementing IBasePlugin are created. With
					// several such classes, instance ends up as the last one, while flags and
					// typed references set for earlier ones remain.
					if ( type.IsClass && type.IsPublic && !type.IsAbstract && type.GetInterface( typeof ( MikuMikuPlugin.IBasePlugin ).FullName ) != null ) {
						this.instance = (MikuMikuPlugin.IBasePlugin)assembly.CreateInstance( type.FullName );
						if ( this.instance is MikuMikuPlugin.ICommandPlugin ) {
							this.PluginType |= PluginType.Command;
							this.commandplugin = this.instance as MikuMikuPlugin.ICommandPlugin;
						}
						if ( this.instance is MikuMikuPlugin.IResidentPlugin ) {
							this.PluginType |= PluginType.Resident;
							this.residentplugin = this.instance as MikuMikuPlugin.IResidentPlugin;
						}
						// The button and scene interfaces set no PluginType flag; only the
						// reference is kept.
						if ( this.instance is MikuMikuPlugin.IButtonPlugin ) {
							this.buttonplugin = this.instance as MikuMikuPlugin.IButtonPlugin;
						}
						if ( this.instance is MikuMikuPlugin.IHaveScenePlugin ) {
							this.sceneplugin = this.instance as MikuMikuPlugin.IHaveScenePlugin;
						}
						if ( this.instance is MikuMikuPlugin.ICanSavePlugin ) {
							this.PluginType |= PluginType.Save;
							this.canseveplugin = this.instance as MikuMikuPlugin.ICanSavePlugin;
						}
						if ( this.instance is MikuMikuPlugin.IHaveUserControl ) {
							this.PluginType |= PluginType.Control;
							this.havectrlplugin = this.instance as MikuMikuPlugin.IHaveUserControl;
						}
					}
				}
			} catch ( Exception e ) {
				// Any load or creation failure resets the flags to None and shows the message
				// instead of throwing.
				this.PluginType = PluginType.None;
				MessageBox.Show( null, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
		}

		public String Description {
			get {
				return this.instance.Description;
			}
		}

		public IWin32Window ApplicationForm {
			get {
				return this.instance.ApplicationForm;
			}
			set {
				this.instance.ApplicationForm = value;
			}
		}
		//---IButtonPlugin
		public string Text {
			get {
				// Each forwarding member below repeats this assignment before calling into the
				// plugin.
				ProcessingProxy = this;
				return this.buttonplugin.Text;
			}
		}

		public string EnglishText {
			get {
				ProcessingProxy = this;
				return this.buttonplugin.EnglishText;
			}
		}

		public System.Drawing.Image Image {
			get {
				ProcessingProxy = this;
				return this.buttonplugin.Image;
			}
		}

		public System.Drawing.Image SmallImage {
			get {
				ProcessingProxy = this;
				return this.buttonplugin.SmallImage;
			}
		}

		//---IHaveScenePlugin
		public Scene Scene {
			get {
				ProcessingProxy = this;
				return this.sceneplugin.Scene;
			}
			set {
				ProcessingProxy = this;
				this.sceneplugin.Scene = value;
			}
		}

		//---ICommandPlugin
		public void Run( CommandArgs e ) {
			ProcessingProxy = this;
			this.commandplugin.Run( e );
		}

		//---IResidentPlugin
		public void Initialize() {
			ProcessingProxy = this;
			this.residentplugin.Initialize();
		}
		public void Enabled() {
			// Enable is updated before the plugin's own handler runs.
			Enable = true;
			ProcessingProxy = this;
			this.residentplugin.Enabled();
		}

		public void Disabled() {
			Enable = false;
			ProcessingProxy = this;
			this.residentplugin.Disabled();
		}

		public void Update( float Frame, float elapsedTime ) {
			ProcessingProxy = this;
			this.residentplugin.Update( Frame, elapsedTime );
		}

		public Guid GUID {
			get {
				ProcessingProxy = this;
				return this.instance.GUID;
			}
		}

		//--ICanSavePlugin
		public Stream OnSaveProject() {
			// An exception from the plugin's save yields null instead of propagating;
			// OnLoadProject below has no such catch.
			try {
				ProcessingProxy = this;
				return this.canseveplugin.OnSaveProject();
			} catch ( Exception ) {
				return null;
			}
		}


		public void OnLoadProject( Stream stream ) {
			ProcessingProxy = this;
			this.canseveplugin.OnLoadProject( stream );
		}

		//--IHaveUserControl
		public UserControl CreateControl() {
			ProcessingProxy = this;
			return this.havectrlplugin.CreateControl();
		}

		public void Dispose() {
			ProcessingProxy = this;
			this.instance.Dispose();
		}
	}
}
