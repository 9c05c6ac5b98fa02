/*
 * Resolves the file to show for each customer-selectable image type. A user-set custom path wins,
 * and otherwise a bundled default is looked up in a resource directory. One lazily built instance
 * is seeded from three application settings, keeping only settings whose files exist. Defaults are
 * cached only once found on disk, so a missing default is searched for again on every call.
 * UpdateSettings writes the custom paths back to those settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SO_Resources;
using SO.ApplicationSettings.Properties;
using BelvoVex;

namespace Tools
{
  public class CustomerSelectableImagesContainer
  {
    #region init

    public static CustomerSelectableImagesContainer Instance => m_customerSelectableImages.Value;

    /// <summary>
    /// Lazy uses its default thread-safe mode, so LazyInit runs once even with concurrent first
    /// access.
    /// </summary>
    private static readonly Lazy<CustomerSelectableImagesContainer> m_customerSelectableImages =
      new Lazy<CustomerSelectableImagesContainer>(() => LazyInit());

    #endregion

    #region fields

    private readonly Dictionary<ImageType, FilePath> m_customPaths =
      new Dictionary<ImageType, FilePath>();

    /// <summary>
    /// Cache of defaults already confirmed to exist, keyed by type and stored as a directory enum
    /// plus a file name.
    /// </summary>
    private readonly Dictionary<ImageType, (ResourceDirectories.ImageSourceDirectory ImageSourceDirectory, string ImagePath)> m_defaultPaths =
      new Dictionary<ImageType, (ResourceDirectories.ImageSourceDirectory ImageSourceDirectory, string ImagePath)>();

    #endregion

    #region properties

    public enum ImageType
    {
      InteriorProjectorCompanyLogo,
      ComplexTouchscreenBackground,
      ComplexTouchscreenLogo,
    }

    #endregion


    public (ResourceDirectories.ImageSourceDirectory directory, string relativePath)? DefaultImagePath(ImageType type)
    {
      if (m_defaultPaths.TryGetValue(type, out (ResourceDirectories.ImageSourceDirectory, string) path))
      {
        return path;
      }

      ResourceDirectories.ImageSourceDirectory directory;
      string imageFile = null;
      switch (type)
      {
        case ImageType.InteriorProjectorCompanyLogo:
          directory = ResourceDirectories.ImageSourceDirectory.Projections;
          // Takes files whose names start with InteriorProjectorLogo and end in PNG, JPG or SVG,
          // ignoring case. The first match in enumeration order is used. EnumerateFiles throws if
          // the directory is missing.
          var imageCandidates = Directory.EnumerateFiles(ResourceDirectories.ProjectionsResourcesDir.Path, "InteriorProjectorLogo*").Where(file => file.EndsWith("PNG", StringComparison.InvariantCultureIgnoreCase) || file.EndsWith("JPG", StringComparison.InvariantCultureIgnoreCase) || file.EndsWith("SVG", StringComparison.InvariantCultureIgnoreCase));
          if (imageCandidates.Any())
          {
            imageFile = Path.GetFileName(imageCandidates.First());
          }

          break;
        case ImageType.ComplexTouchscreenLogo:
          directory = ResourceDirectories.ImageSourceDirectory.Touchscreen;
          imageFile = @"splash_screen.png";
          break;
        case ImageType.ComplexTouchscreenBackground:
          directory = ResourceDirectories.ImageSourceDirectory.Touchscreen;
          imageFile = @"background.png";
          break;
        default:
          // Reached only for values cast outside the enum's three members.
          throw new ArgumentException(@"Unknown type " + type);
      }


      // For the projector logo with no candidate, imageFile stays null and the method returns
      // null.
      if (imageFile != null && File.Exists(Path.Combine(ResourceDirectories.GetPath(directory).Path, imageFile)))
      {
        m_defaultPaths[type] = (directory, imageFile);
        return (directory, imageFile);
      }

      return null;
    }

    public bool HasCustomImage(ImageType type) => m_customPaths.ContainsKey(type);

    public FilePath ImagePath(ImageType type)
    {
      if (m_customPaths.TryGetValue(type, out FilePath path))
      {
        return path;
      }

      var defaultPath = DefaultImagePath(type);
      // Returns null when there is neither a custom path nor an existing default. Otherwise it
      // joins the directory root with the relative file name.
      return defaultPath == null ? null : new FilePath(Path.Combine(ResourceDirectories.GetPath(defaultPath.Value.Item1).Path, defaultPath.Value.Item2));
    }


    public void UpdateSettings()
    {
      // Each entry pairs an image type with the setter of the setting that stores its custom path.
      var imageSettings = new (ImageType Type, Action<FileInfo> SetSetting)[]
      {
        (ImageType.InteriorProjectorCompanyLogo, fi => SO.ApplicationSettings.Properties.Settings.Default.CustomInteriorProjectorLogoPath = fi),
        (ImageType.ComplexTouchscreenBackground, fi => SO.ApplicationSettings.Properties.Settings.Default.TouchscreenBackgroundImagePath = fi),
        (ImageType.ComplexTouchscreenLogo,fi => SO.ApplicationSettings.Properties.Settings.Default.TouchscreenLogoPath = fi),
      };
      foreach (var (type, setSetting) in imageSettings)
      {
        // Only custom images are stored, so a type shown from its default writes null and the
        // setting keeps no override.
        FileInfo fi = HasCustomImage(type) ? new FileInfo(ImagePath(type).Path) : null;
        setSetting(fi);
      }
    }

    /// <summary>
    /// Passing null removes the override, and ImagePath then falls back to the default.
    /// </summary>
    public void SetCustomImagePath(ImageType type, FilePath path)
    {
      if (path != null)
      {
        m_customPaths[type] = path;
      }
      else
      {
        m_customPaths.Remove(type);
      }
    }

    private static CustomerSelectableImagesContainer LazyInit()
    {
      var customerSelectableImages = new CustomerSelectableImagesContainer();
      var possibleCustomPaths = new[]
      {
        (ImageType.InteriorProjectorCompanyLogo, SO.ApplicationSettings.Properties.Settings.Default.CustomInteriorProjectorLogoPath),
        (ImageType.ComplexTouchscreenBackground, SO.ApplicationSettings.Properties.Settings.Default.TouchscreenBackgroundImagePath),
        (ImageType.ComplexTouchscreenLogo, SO.ApplicationSettings.Properties.Settings.Default.TouchscreenLogoPath),
      };
      // Skips settings that are null or point at a file that no longer exists. Existence is
      // checked only here, on first access.
      foreach (var item in possibleCustomPaths.Where(i=> i.Item2?.Exists ?? false))
      {
        customerSelectableImages.SetCustomImagePath(item.Item1, new FilePath(item.Item2.FullName));
      }

      return customerSelectableImages;
    }
  }
}
