using System;
using System.Linq;
using System.IO;

public static class PathExtension
{
	/// <summary>
	/// Combine pathes using default .NET separators. 
	/// 
	/// WARNING: Unity5 can danger on crossing the application when .NET separators are used.
	/// </summary>
    public static string Combine(params string[] paths)
    {
    	// Zero paths gives null, one path is returned unchanged.
    	int	count = paths.Count();
    	if (count == 0)
    		return null;
    	if (count == 1)
    		return paths[0];
    	string path = Path.Combine(paths[0], paths[1]);
    	for (int i = 2; i < count; ++i)
            	path = Path.Combine(path, paths[i]);
        // Backslashes are normalised to '/' after combining, so the result is the same on every
        // platform.
        path = path.Replace('\\', '/');
        return path;
    }
    
	/// <summary>
	/// Combine URLs using '/'. 
	/// 
	/// WARNING: do not use '\\' in URLs!
	/// </summary>
    public static string CombineURL(params string[] urls)
    {
    	int	count = urls.Count();
    	if (count == 0)
    		return null;
    	if (count == 1)
    		return urls[0];
    	// Unlike Path.Combine, a rooted later part does not replace earlier ones; exactly one '/'
    	// joins each pair, e.g. "a/" + "/b" gives "a/b".
    	string url = DumbCombineURL(urls[0], urls[1]);
    	for (int i = 2; i < count; ++i)
            	url = DumbCombineURL(url, urls[i]);
        url = url.Replace('\\', '/');
        return url;
    }
    
    private static string DumbCombineURL(string url, string relative)
    {
    	char[] separators = new char[]{'\\', '/'};
    	return url.TrimEnd(separators) + "/" + relative.TrimStart(separators);
    }
}
