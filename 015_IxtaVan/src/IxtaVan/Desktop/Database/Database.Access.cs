/*
 * Both methods open a LiteDB file for as long as the caller's callback runs, create the package
 * folder first, and dispose the database afterwards. Any exception the callback throws is logged
 * at Info level and not rethrown, so the callback must not keep the LiteDatabase.
 */
using System;
using IxtaVan.Core;
using IxtaVan.Core.Utils;
using IxtaVan.Desktop.Resources;
using LiteDB;

namespace IxtaVan.Desktop.Database;

public static class Access
{
	public static void Connect(Action<LiteDatabase> dbManu)
	{
		string databasePath = FileIndex.DataBasePath;
		FileSystemHelper.CreateFolder(FileIndex.PackageDir);
		using LiteDatabase liteDatabase = new LiteDatabase(databasePath);
		// The database is opened before the try, so a failure to open it reaches the caller,
		// unlike in Hardware.
		try
		{
			dbManu(liteDatabase);
		}
		catch (Exception ex)
		{
			Logger.Info("Access.Connect: " + ex.Message);
		}
	}

	public static void Hardware(Action<LiteDatabase> dbManu)
	{
		try
		{
			string hardwarePath = FileIndex.HardwarePath;
			FileSystemHelper.CreateFolder(FileIndex.PackageDir);
			using LiteDatabase obj = new LiteDatabase(hardwarePath);
			dbManu(obj);
		}
		catch (Exception ex)
		{
			Logger.Info("Access.Hardware: " + ex.Message);
		}
	}
}
