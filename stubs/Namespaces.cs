// Outside namespaces that the game imports but whose types it does not use yet; compiled into the game, since an empty namespace does not reach another assembly.
namespace AsmodeeNet.Commands {}
namespace AsmodeeNet.User {}
namespace AsmodeeNet.User.UserBrowser {}
namespace Asmodee.Core {}
namespace AsmodeeNet.Foundation.IGAPI {}
namespace AsmodeeNet.Foundation.IGAPI.Data {}
namespace AsmodeeNet.Foundation.Client {}
namespace DC.Obb {}
namespace Cinemachine.Timeline {}
namespace AsmodeeNet.Localization {}
namespace AsmodeeNet.Network.ScalableServer.Workflows {}
namespace GalaxyCSharp {}
namespace AsmodeeNet.Analytics.MATCH_START {}
namespace AsmodeeNet.Foundation.Server {}
namespace AsmodeeNet.Utils.Device {}
namespace Asmodee.Foundation {}
