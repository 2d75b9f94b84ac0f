/*
 * Holds robot configuration and per-session selection. RobotDescription entries list learn and
 * build activity definitions with their descriptions and block lists. PlayerRobot is a singleton
 * that persists across scenes and exposes, through static members, the selected robot, a one-shot
 * first-start flag and the last active panel and game status.
 */
using UnityEngine;

using SmartLocalization;

public static class EnumExtensions
{
	/// <summary>
	/// Maps each listed robot type to a SmartLocalization translation; any other value, NONE
	/// included, yields "UNKNOWN".
	/// </summary>
	public static string ToTranslation(this RobotType me)
	{
		switch (me)
		{
		case RobotType.EXPLORER:
			return Localization.getTranslation("$014$", '$');
		case RobotType.SPIDER:
			return Localization.getTranslation("$015$", '$');
		case RobotType.SUMOBOT:
			return Localization.getTranslation("$016$", '$');
		case RobotType.GUARDIAN:
			return Localization.getTranslation("$017$", '$');
		case RobotType.DROID:
			return Localization.getTranslation("$018$", '$');
		case RobotType.FREE:
			return Localization.getTranslation("$019$", '$');
		default :
			return "UNKNOWN";
		}
	}
}

[System.Serializable]
public class RobotDefinition
{
	public RobotActivity _robot_activity;
	public string _description;
	public string _image;
	public string _id_activity;
	public string[] _blocks;
	public RobotDefinition() { }
}

[System.Serializable]
public class RobotDescription
{
	public RobotType _rt;

	public bool _direct_drive_motor;
	public bool _direct_cluster_motor;
	public bool _clamp_motors;

	public bool _ir_0;
	public bool _ir_1;

	public bool _pression;

	public RobotDefinition[] _learns;

	private int _last_learns_sel = 0;

	public RobotDefinition[] _builds;

	private int _last_build_sel = 0;

	public RobotDescription() { }
}

public class PlayerRobot : MonoBehaviour 
{
	public static PlayerRobot s_current;

	public RobotDescription[] _robot_desc;

	private RobotType _selected_robot = RobotType.NONE;
	public bool _first_start = true;

	private MAIN_PANEL _last_active_main_panel;

	private STATUS_GAME _last_active_status_game;

	public static bool first_start
	{
		get
		{
			// Reading consumes the flag: the first read while it is true returns true and clears
			// it, and every later read returns false.
			if (s_current._first_start) {
				s_current._first_start = false;
				return true;
			}
			return s_current._first_start;
		}
	}

	public static RobotType selected_robot
	{
		get { return s_current._selected_robot; }
		set { s_current._selected_robot = value; }
	}

	public static void SetSelectdRobotByBuild(string id_build) 
	{
		// The first build id match in array order wins; with no match the selection is left
		// unchanged.
		foreach (RobotDescription rd in s_current._robot_desc)
		{
			foreach (RobotDefinition def in rd._builds)
			{
				if (def._id_activity == id_build)
				{
					s_current._selected_robot = rd._rt;
					return;
				}
			}
		}
	}

	public static RobotDescription selected_robot_decription
	{
		get 
		{
			// Returns null when there is no instance or no table, or when no entry has the
			// selected type.
			if (s_current == null || s_current._robot_desc == null)
				return null;

			for (int i = 0; i < s_current._robot_desc.Length; i++)
			{
				if (s_current._robot_desc[i]._rt == s_current._selected_robot)
					return s_current._robot_desc[i];
			}

			return null;
		}
	}

	public static MAIN_PANEL last_active_main_panel
	{
		get { return s_current._last_active_main_panel; }
		set 
		{
			if (value == s_current._last_active_main_panel)
				return;

			s_current._last_active_main_panel = value;
		}
	}

	public static STATUS_GAME last_active_status_game
	{
		get { return s_current._last_active_status_game; }
		set 
		{
			if (value == s_current._last_active_status_game)
				return;
			
			s_current._last_active_status_game = value;
		}
	}

	public static string GetDescriptionByID(string id, RobotDefinition[] definitions)
	{
		// Only the presence of s_current is checked; the search runs over the caller's array and
		// returns the first matching description or an empty string.
		if (s_current == null)
			return string.Empty;

		for (int i = 0 ; i < definitions.Length; i++)
		{
			if (definitions[i]._id_activity == id)
				return definitions[i]._description;
		}

		return string.Empty;
	}

	public static string GetBuildDescription(string id, RobotType rt = RobotType.NONE)
	{
		if (rt == RobotType.NONE)
			rt = s_current._selected_robot;

		// The array is indexed by the enum's integer value, so entry i must describe the type
		// whose value is i; e.g. a type with value 2 reads _robot_desc[2], whatever that entry's
		// _rt says.
		RobotDescription rd = s_current._robot_desc[(int)rt];

		for (int i = 0 ; i < rd._builds.Length; i++)
		{
			if (rd._builds[i]._id_activity == id)
				return rd._builds[i]._description;
		}
		
		return string.Empty;
	}

	public static string[] GetBlocksByID(string id, RobotType rt = RobotType.NONE) 
	{
		if (rt == RobotType.NONE)
			rt = s_current._selected_robot;
		
		RobotDescription rd = s_current._robot_desc[(int)rt];
		
		for (int i = 0 ; i < rd._builds.Length; i++)
		{
			if (rd._builds[i]._id_activity == id)
				return rd._builds[i]._blocks;
		}
		// Unlike the description lookup, an unknown id yields null rather than an empty value.
		return null;
	}
	#region -- life cicle -- 
	void Awake()
	{
		// Keeps the display awake; the object is also kept across scene loads so the static
		// accessors stay valid.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		s_current = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void Update()
	{
		// Escape quits the application.
		if (Input.GetKeyDown(KeyCode.Escape))
			Application.Quit();
	}
	#endregion
}
