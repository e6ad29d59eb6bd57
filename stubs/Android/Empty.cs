// Stand-in for Android/Java namespaces that src imports but uses nothing from: each only has to exist.
namespace Android.Speech { internal class _ { } }
namespace Android.Views.InputMethods { internal class _ { } }
namespace Android.Widget { internal class _ { } }
namespace Android.Bluetooth { internal class _ { } }
namespace Android.Text.Format { internal class _ { } }
namespace Android.Preferences { internal class _ { } }
namespace Android.Content.PM { internal class _ { } }
namespace Android.Graphics.Drawables { internal class _ { } }
namespace Java.Net { internal class _ { } }
namespace Java.Text { internal class _ { } }
namespace Java.Nio { internal class _ { } }
namespace Java.Lang.Reflect { internal class _ { } }
namespace Javax.Microedition.Khronos.Opengles { internal class _ { } }
