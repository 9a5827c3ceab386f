// using 지시문에만 남아 있는 이름공간들 (안에 쓰는 타입은 없다)
namespace Sp { }
namespace GALRIVO { }
namespace Packet { }
namespace Enums { }
namespace Multiples { }
namespace BomberSharedProtocol { }
namespace Protocol { }
namespace Protocols { }
