// The game's own namespaces that its files import but whose types are not in the build yet.
namespace iron.confighub {}
namespace iron.data {}
namespace iron.social {}
namespace solnerex.core.data {}
namespace solnerex.core.settings.playerPrefs {}
namespace Canis.platform {}
namespace Canis.utils.structs {}
namespace sound {}
namespace Sound.core {}
namespace Sound.impl {}
namespace Source.client.enums {}
namespace gamelib.data {}
namespace solnerex.iap.data.attributes {}
namespace solnerex.iap.epic {}
namespace solnerex.iap.store.systemapi {}
namespace Canis.core {}
namespace solnerex.iap.store.dirus {}
