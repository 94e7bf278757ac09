/*
 * Registers one import factory for each file format reported by the native model library, and in
 * inspection tool mode removes some factories again. The format string is split on '|' into
 * alternating description and pattern entries. Each pair becomes an ImportFactoryVm whose
 * extensions are the ';'-separated patterns, with any leading "*." removed.
 */
using System;
using System.Linq;
using VdcCommon;

namespace VdcModuleVm
{
    public class PluginLoader
    {
        public static void LoadPlugins()
        {
            String[] supportedFormats = ModelIOM.GetSupportedFileFormats().Split('|');

            // Steps two at a time over description/pattern pairs; a trailing description without a
            // pattern entry is skipped. For example, "Models|*.abc;*.def" gives one factory
            // described as "Models" with the extensions "abc" and "def".
            for (int i = 0; i < supportedFormats.Length; i += 2)
            {
                if (i + 1 >= supportedFormats.Length)
                    continue;

                ImportFactoryVm factory = new ImportFactoryVm();
                factory.Description = supportedFormats[i];
                String[] patterns = supportedFormats[i + 1].Split(';');
                foreach (var item in patterns)
                {
                    String extension = item;
                    // Patterns without a leading "*." are added unchanged; for example, "*" stays
                    // "*".
                    if (extension.Length >= 2 && extension.Substring(0, 2) == "*.")
                    {
                        extension = extension.Substring(2);
                    }
                    factory.Extensions.Add(extension);
                }
                VdcProject.Instance.ImportFactories.Add(factory);
            }

            // pre remove possibly loaded factories, not needed to slow down project startup time for inspectiontool.
            if (DevelopmentSpeedUpHelpers.IsInspectionToolMode())
            {
                // Two factories are found by a substring of their type name and one by exact type;
                // each lookup gives the first match, or null when none is registered.
                IVdcImportFactory[] factoriesToRemove = new IVdcImportFactory[]{
                    VdcProject.Instance.ImportFactories.FirstOrDefault(fact=> fact.GetType().Name.Contains("ExcelSixD")),
                    VdcProject.Instance.ImportFactories.FirstOrDefault(fact=> fact.GetType()==typeof(VdcModuleVm.ImportFactoryPathFile)),
                    VdcProject.Instance.ImportFactories.FirstOrDefault(fact=> fact.GetType().Name.Contains("MsProject"))
                };

                VdcProject.Instance.ImportFactories.RemoveAll(fact => factoriesToRemove.Contains(fact));
            }
        }
    }
}
