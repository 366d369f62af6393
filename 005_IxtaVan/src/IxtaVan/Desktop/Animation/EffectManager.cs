/*
 * Keeps the set of effect packs the app knows about and records which of them are applied. At
 * startup, LoadDefault reads the saved path list from the database, or extracts a built-in pack
 * when that list is empty. It depacks each file through GetAnyiPack and registers it with
 * AddPackCore, which adds every pack to AllPacks with one cached view model per pack; applied
 * packs also go into Packs. AddPack and AddEmptyPack add packs at runtime, and Save writes both
 * lists back as one record. _allPacks and the view-model cache are shared state that only grows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxtaVan.Core;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Animation.Anyi;
using IxtaVan.Desktop.Database;
using IxtaVan.Desktop.Properties;
using IxtaVan.Desktop.Resources;
using IxtaVan.Desktop.Service;
using IxtaVan.Desktop.ViewModels.Anyi;

namespace IxtaVan.Desktop.Animation;

public class EffectManager
{
    /// <summary>
    /// Packs holds the applied packs and AllPacks holds every registered one; Save derives each
    /// stored IsApplied flag from the difference between them.
    /// </summary>
    public AnyiPackLibViewModel PackLibViewModel { get; private set; } = new();
    /// <summary>
    /// Every pack registered so far. AddPack checks it to reject a path that is already loaded.
    /// </summary>
    private List<AnyiPack> _allPacks { get; } = [];
    private Dictionary<AnyiPack, AnyiPackViewModel> _allPackViewModels { get; set; } = [];

    public void LoadDefault()
    {
        try
        {
            LoadDefaultCore();
        }
        catch (Exception e)
        {
            // Any exception during loading is shown as an error message instead of propagating, so
            // packs registered before the failure stay in AllPacks.
            WindowService.SendError(e.ToString());
        }
    }

    /// <summary>
    /// An entry is skipped silently when its path is blank, lacks the .anyi suffix, no longer
    /// exists or fails to depack. AllPacks is appended to while Packs is replaced, so this is meant
    /// to run once per instance.
    /// </summary>
    public void LoadDefaultCore()
    {
        AnyiUsePackInfoList anyiUsePackInfos = ReadPacksInfoFromDatabase();
        List<AnyiPackViewModel> defaultShowPacks = [];
        foreach (AnyiUsePackInfo info in anyiUsePackInfos.List)
        {
            string packPath = info.FilePath;
            if (string.IsNullOrWhiteSpace(packPath)) continue;
            if (!packPath.EndsWith(".anyi")) continue;
            if (!File.Exists(packPath)) continue;

            AnyiPack? usePack = GetAnyiPack(packPath);
            if (usePack == null) continue;
            AnyiPackViewModel usePackViewModel = AddPackCore(usePack);

            if (info.IsApplied)
            {
                defaultShowPacks.Add(usePackViewModel);
            }
        }

        // Packs is replaced with the applied packs in stored order. SelectedPack ends up null when
        // no pack is applied.
        PackLibViewModel.Packs = new (defaultShowPacks);
        PackLibViewModel.SelectedPack = defaultShowPacks.FirstOrDefault();
        PackLibViewModel.UpdateDragInfo();
    }

    private AnyiUsePackInfoList ReadPacksInfoFromDatabase()
    {
        AnyiUsePackInfoList? anyiUsePackInfos = null;
        Access.Connect(db =>
        {
            anyiUsePackInfos = db.GetCollection<AnyiUsePackInfoList>().FindById("AnyiUsePackInfoListPrimaryKey");
        });
        // When no record is stored, an empty list results, which triggers the built-in pack below.
        anyiUsePackInfos ??= new AnyiUsePackInfoList();

        // 内置包

        string builtInPackPath = Path.Combine(FileIndex.PackageDir, "公测包.anyi");
        // Extraction happens only when the stored list is empty, so a user who removes every pack
        // and saves gets the built-in pack back on the next start.
        if (!ShouldAddBuildInPack(anyiUsePackInfos)) return anyiUsePackInfos;

        using var ms = new MemoryStream(Properties.Resources.Eastar内测动画包);
        FileSystemHelper.CreateFolder(FileIndex.PackageDir);
        // FileMode.Create overwrites any file already at that path.
        using (var s = new FileStream(builtInPackPath, FileMode.Create))
        {
            ms.CopyTo(s);
        }
        // The list is replaced rather than appended to, so the built-in pack becomes the single
        // applied entry.
        anyiUsePackInfos.List = [new AnyiUsePackInfo { FilePath = builtInPackPath, IsApplied = true }];
        return anyiUsePackInfos;
    }

    private static bool AlreadyHaveBuildInPack(AnyiUsePackInfoList anyiUsePackInfos, string builtInPackPath)
    {
        if (anyiUsePackInfos.List.Count == 0)
        {
            return false;
        }

        if (anyiUsePackInfos.List.Any(i => i.FilePath == builtInPackPath))
        {
            return true;
        }

        return false;
    }
    
    private static bool ShouldAddBuildInPack(AnyiUsePackInfoList anyiUsePackInfos)
    {
        return anyiUsePackInfos.List.Count == 0;
    }

    public void AddPack(string packPath)
    {
        if (string.IsNullOrWhiteSpace(packPath)) return;
        if (!File.Exists(packPath)) return;

        // Paths are compared by exact string equality, so the same file reached through a
        // differently cased or relative path is not caught.
        bool alreadyExited = _allPacks.Select(p => p.Path).Any(p => p == packPath);
        if (alreadyExited)
        {
            Logger.Info($"EffectManager.AddPack: 无法导入重复包体 {packPath}");
            return;
        }

        AnyiPack? anyiPack = GetAnyiPack(packPath);
        if (anyiPack == null) return;
        string name = Path.GetFileNameWithoutExtension(packPath);

        anyiPack.Property.Name = name;
        anyiPack.Path = packPath;
        AnyiPackViewModel packViewModel = AddPackCore(anyiPack);
        // An imported pack is applied and selected at once; the database changes only when Save
        // runs.
        PackLibViewModel.Packs.Add(packViewModel);
        PackLibViewModel.SelectedPack = packViewModel;
    }

    /// <summary>
    /// Builds the pack in memory with one group and calls the view model's Save right away, unlike
    /// AddPack, which leaves persistence to the caller. It does not check whether a file already
    /// exists at the path.
    /// </summary>
    public AnyiPackViewModel? AddEmptyPack(string packPath)
    {
        if (string.IsNullOrWhiteSpace(packPath))
        {
            Logger.Error("无法创建新的空白动画包");
            return null;
        }


        AnyiPack anyiPack = new()
        {
            Data = new AnyiData
            {
                Groups = [new AnyiGroup
                {
                    Name = "空白组"
                }]
            }
        };
        string name = Path.GetFileNameWithoutExtension(packPath);

        anyiPack.Property.Name = name;
        anyiPack.Path = packPath;
        AnyiPackViewModel packViewModel = AddPackCore(anyiPack);
        PackLibViewModel.Packs.Add(packViewModel);
        PackLibViewModel.SelectedPack = packViewModel;
        packViewModel.Save();
        return packViewModel;
    }

    /// <summary>
    /// Reads the whole file into memory and depacks it. The NeedsFlagUpdate result is passed to
    /// Depack and also stored as IsReadOnly. Any exception is logged and yields null. Path and name
    /// come from the file path, so C:\fx\fire.anyi gives the name fire.
    /// </summary>
    public static AnyiPack? GetAnyiPack(string packPath)
    {
        AnyiPack? anyiPack = null;

        if (anyiPack == null)
        {
            try
            {
                var secure = AnimHelperHost.AnimationHelper.NeedsFlagUpdate(packPath);
                using FileStream stream = new(packPath, FileMode.Open, FileAccess.Read);
                using MemoryStream readStream = new();
                stream.CopyTo(readStream);
                readStream.Seek(0, SeekOrigin.Begin);
                readStream.WriteByte(80);
                readStream.Seek(0, SeekOrigin.End);
                anyiPack = AnyiPackerV3.Depack(readStream, secure);
                anyiPack.IsReadOnly = secure;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
        }

        if (anyiPack == null) return null;

        anyiPack.Path = packPath;
        string name = Path.GetFileNameWithoutExtension(packPath);
        anyiPack.Property.Name = name;
        return anyiPack;
    }

    /// <summary>
    /// Registers a pack in _allPacks and AllPacks but not in Packs; each caller decides whether the
    /// pack is applied.
    /// </summary>
    private AnyiPackViewModel? AddPackCore(AnyiPack? anyiPackInfo)
    {
        if (anyiPackInfo == null) return null;

        _allPacks.Add(anyiPackInfo);
        AnyiPackViewModel? anyiPackViewModel = GetAnyiPackViewModel(anyiPackInfo);
        if (anyiPackViewModel == null) return null;
        PackLibViewModel.AllPacks.Add(anyiPackViewModel);
        return anyiPackViewModel;
    }

    public void LoadUsePackInfo()
    {
    }

    public void Save()
    {
        AnyiUsePackInfoList anyiUsePackInfos = new();
        AnyiPackLibViewModel currentPackLib = PackLibViewModel;
        // Applied packs are written first, in Packs order, so LoadDefaultCore restores that order.
        // Every other pack in AllPacks is stored with IsApplied false.
        List<string> applyPacks = currentPackLib.Packs.Select(p => p.Path).ToList();
        List<string> unApplyPacks = currentPackLib.AllPacks.Select(p => p.Path).Where(p => !applyPacks.Contains(p))
            .ToList();
        foreach (string path in applyPacks)
        {
            anyiUsePackInfos.List.Add(new AnyiUsePackInfo
            {
                FilePath = path,
                IsApplied = true
            });
        }

        foreach (string path in unApplyPacks)
        {
            anyiUsePackInfos.List.Add(new AnyiUsePackInfo
            {
                FilePath = path,
                IsApplied = false
            });
        }

        // The whole list is upserted as a single document.
        Access.Connect(db =>
        {
            var collection = db.GetCollection<AnyiUsePackInfoList>();
            collection.Upsert(anyiUsePackInfos);
        });
    }

    /// <summary>
    /// Caches one view model per pack object, so Packs and AllPacks hold the same instance and Save
    /// compares consistent entries.
    /// </summary>
    public AnyiPackViewModel? GetAnyiPackViewModel(AnyiPack? pack)
    {
        if (pack == null) return null;
        if (!_allPackViewModels.TryGetValue(pack, out AnyiPackViewModel? packViewModel))
        {
            packViewModel = new AnyiPackViewModel(pack);
            _allPackViewModels.Add(pack, packViewModel);
        }

        return packViewModel;
    }


    public static EffectManager Load(EffectManagerLoadArguments args)
    {
        EffectManager result = new();
        return result;
    }
}
