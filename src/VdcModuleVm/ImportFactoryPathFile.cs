namespace VdcModuleVm
{
    /// <summary>
    /// The path file factory; only its type is compared, to drop it in inspection-tool mode.
    /// </summary>
    public class ImportFactoryPathFile : ImportFactoryVm
    {
    }
}
