// Project namespaces that some scripts import; every type lives in the global namespace.
namespace Career.Data.Levels { }
namespace Career.Data.Chase { }
namespace Career.Data.Costumes { }
namespace Career.Managers.Data { }
namespace Career.Managers.Data.Data { }
namespace Career.Managers.Data.Audio { }
namespace Base.Managers { }
