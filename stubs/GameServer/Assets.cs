// Stand-in for the game server: the asset bundles that the init reply lists, from the bundle files
// under data/ (bundle<N>.unity3d is bundle N, served under /assets/ like the data files). Not the real
// server; written from what the client reads.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		string[] BundleFiles()
		{
			return Directory.GetFiles(DataRoot, "bundle*.unity3d").OrderBy(f => f).ToArray();
		}

		static int BundleId(string file)
		{
			int id;
			int.TryParse(Path.GetFileNameWithoutExtension(file).Substring("bundle".Length), out id);
			return id;
		}

		/// <summary>
		/// asset_bundles: {id, bundle_name, version, preload} for each bundle file; none is preloaded,
		/// so a bundle is downloaded when an asset of it is first asked for.
		/// </summary>
		JsonArray AssetBundles()
		{
			JsonArray bundles = new JsonArray();
			foreach (string file in BundleFiles())
			{
				bundles.Add(new JsonObject { ["id"] = BundleId(file), ["bundle_name"] = Path.GetFileName(file), ["version"] = 1, ["preload"] = 0 });
			}
			return bundles;
		}

		/// <summary>
		/// bundle_index: {name, bundle} for each asset of each bundle file (the first word of each line
		/// that is neither empty nor a '#' comment).
		/// </summary>
		JsonArray BundleIndex()
		{
			JsonArray index = new JsonArray();
			foreach (string file in BundleFiles())
			{
				foreach (string line in File.ReadAllLines(file))
				{
					string[] words = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
					if (words.Length > 0 && !words[0].StartsWith("#"))
					{
						index.Add(new JsonObject { ["name"] = words[0], ["bundle"] = BundleId(file) });
					}
				}
			}
			return index;
		}
	}
}
