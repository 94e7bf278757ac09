using System;
using System.Linq;
using VdcCommon;

namespace VdcModuleVm
{
    public class PluginLoader
    {
        public static void LoadPlugins()
        {
            // The format list alternates description and pattern entries separated by '|', as in a
            // file dialog filter.
            String[] sift3dsupported = ModelIOM.GetSupportedFileFormats().Split('|');

            for (int i = 0; i < sift3dsupported.Length; i += 2)
            {
                // A trailing description with no pattern entry is skipped.
                if (i + 1 >= sift3dsupported.Length)
                    continue;

                ImportFactoryVm s =    new ImportFactoryVm();
                s.Description = sift3dsupported[i];
                // Patterns are separated by ';'; a leading "*." is stripped, so "*.ifc" is stored
                // as "ifc", and other patterns are kept as given.
                String[] xx = sift3dsupported[i + 1].Split(';');
                foreach (var item in xx)
                {
                    String exten = item;
                    if (exten.Length >= 2 && exten.Substring(0, 2) == "*.")
                    {
                        exten = exten.Substring(2);
                    }
                    s.Extensions.Add(exten);
                }
                VdcProject.Instance.ImportFactories.Add(s);
            }

            // pre remove possibly loaded factories, not needed to slow down project startup time for inspectiontool.
            if (DevelopmentSpeedUpHelpers.IsInspectionToolMode())
            {
                // FirstOrDefault yields null when a factory is absent, so the array may hold
                // nulls; RemoveAll only drops the listed instances.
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
