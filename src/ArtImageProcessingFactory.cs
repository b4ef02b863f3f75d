namespace BraroTec.Peldarel.CommonImaging
{
  #region PUBLIC ENUMS

  // this value will be returned always, because we need return as integer
  public enum ReturnConsts
  {
    OK = 0,                     // everything was ok
    OkNoChange = 1,             // everything was ok but value have not been changed
    OkResourceCreated = 2,      // This means resource is created yet, no change is needed
    Error = 3,                  // Error, something not as it should be
    NotEnoughMemory = 4,        // Error, action not completed because of not enough memory
    NoObjectCreated = 5,        // Error, action not completed because object for action was not created
    NoTypeAvailable = 6,        // Error, action not completed because there is no type available (e.g. loaded file is not in any loadable format)

    // Module manager communication error details :
    ModuleDoesNotExist = 7,     // Error, module which we want to use does not exist (e.g module manager GPU can not be created, because this manager is not in this installation)
    ModuleIsNotSupported = 8,   // Error, module which we want to use is not support in this installation (e.g. CUDA module manager is not CUDA support in this installation)
    ModuleIsNotRunning = 9,     // Error, module which we want to use does exist - but cannot going ok (e.g. gpu manager does exist but cannot run, because of some NVidia wrapper does exist in system)
    ConditionError = 10,        // Error, Condition is not satisfied
    IndexIsOutsideBounderies = 11,  // Error, Index is out of bounderies
    ErrorPosiblyMissingNVidia = 12,  // Error, posibly missing NVidia card
  }

  public enum VariableType
  {
    UnsignedByte,               // 1 byte (byte)
    SignedByte,                 // 1 byte
    UnsignedWord,               // 2 bytes (short)
    SignedWord,                 // 2 byte
    UnsignedInt,                // 4 byte
    SignedInt,                  // 4 byte
    Float,                      // 4 bytes float
    Double,                     // 8 bytes float
    Float2,                     // 8 bytes - 2x4bytes
    Double2,                    // 16 bytes - 2 x8bytes
    Float3,                     // 12 bytes - 3x 4bytes
    Double3,                    // 24 bytes - 3x8bytes
    Rgb8,                       // 3 bytes - 3 x1 byte
    Rgb16,                      // 6 bytes - 3x 2bytes (short)
    RgbFloat,                   // 16 bytes (4x4bytes - float, but 4th byte is ignored)
    Rgba8,                      // 4 byte
    Rgba16,                     // 8 byte (2x4bytes)
  }

  public enum ProcessingHardware
  {
    CPU_CSharp,
    GPU_CUDA,
    GPU_OpenCl
  };

  #endregion PUBLIC ENUMS

  #region PUBLIC STRUCTS

  public struct complex
  {
    public float x;
    public float y;
  }

  #endregion PUBLIC STRUCTS
}
