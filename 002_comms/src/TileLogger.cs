using System;

/// <summary>
/// Debug trace of the simulation. Messages are built lazily and only for entities marked
/// DebugSelected, so tracing costs nothing in a normal battle.
/// </summary>
public static class TileLogger
{
	public static void Log(Func<string> message)
	{
		Logger.DebugCh(LogChannels.TileWorld, message());
	}

	public static void Log(TileEntity entity, Func<string> message)
	{
		if (entity != null && entity.DebugSelected)
		{
			Logger.DebugCh(LogChannels.TileWorld, entity + " " + message());
		}
	}

	public static void Log(EntityComponent component, Func<string> message)
	{
		if (component != null)
		{
			Log(component.Entity, message);
		}
	}

	public static void LogNav(EntityNavigation navigation, Func<string> message)
	{
		if (navigation != null && navigation.Entity != null && navigation.Entity.DebugSelected)
		{
			Logger.DebugCh(LogChannels.TileWorld, navigation.Entity + " nav " + message());
		}
	}
}
