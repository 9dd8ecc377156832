/*
 * Persisted game settings. Each property setter stores the value and calls change(), and
 * WithShadows also applies the shadow quality at once. Notifications is not stored here and goes
 * straight to the UTNotifications manager. dataStream reads or writes every field by key and
 * applies shadows after loading.
 */
using System;

using UnityEngine;
using UTNotifications;

public class GameData : BaseData {
	public bool withAccount;
	public bool withTutorial;
	public bool withMusic = true;
	public bool autoSync = true;
	public bool backup1;
	public bool backup2;
	public bool withShadows;
	public DateTime lastBackup = DateTime.Now;
	public bool diaperHelpDone;
	public bool diaperHelpSetupDone;

	public bool WithAccount {
		get { return this.withAccount; }
		set {
			this.withAccount = value;
			this.change();
		}
	}
	public bool WithTutorial {
		get { return this.withTutorial; }
		set {
			this.withTutorial = value;
			this.change();
		}
	}
	public bool WithMusic {
		get { return this.withMusic; }
		set {
			this.withMusic = value;
			this.change();
		}
	}
	public bool AutoSync {
		get { return this.autoSync; }
		set {
			this.autoSync = value;
			this.change();
		}
	}
	public bool Backup1 {
		get { return this.backup1; }
		set {
			this.backup1 = value;
			this.change();
		}
	}
	public bool Backup2 {
		get { return this.backup2; }
		set {
			this.backup2 = value;
			this.change();
		}
	}
	public bool WithShadows {
		get { return this.withShadows; }
		set {
			this.withShadows = value;
			QualitySettings.shadows = value ? ShadowQuality.HardOnly : ShadowQuality.Disable;
			this.change();
		}
	}
	public DateTime LastBackup {
		get { return this.lastBackup; }
		set {
			this.lastBackup = value;
			this.change();
		}
	}
	public bool DiaperHelpDone {
		get { return this.diaperHelpDone; }
		set {
			this.diaperHelpDone = value;
			this.change();
		}
	}
	public bool DiaperHelpSetupDone {
		get { return this.diaperHelpSetupDone; }
		set {
			this.diaperHelpSetupDone = value;
			this.change();
		}
	}

	public bool Notifications {
		get {
			// This reads and writes the notifications manager directly, so no change() is needed.
			return Manager.Instance.NotificationsEnabled();
		}
		set {
			Manager.Instance.SetNotificationsEnabled(value);
		}
	}

	protected override void dataStream() {
		this.dataBool(ref this.withAccount, "withAccount", true);
		this.dataBool(ref this.withTutorial, "withTutorial", true);
		this.dataBool(ref this.withMusic, "withMusic", false);
		this.dataBool(ref this.autoSync, "autoSync", false);
		this.dataBool(ref this.backup1, "backup1", false);
		this.dataBool(ref this.backup2, "backup2", false);
		this.dataBool(ref this.withShadows, "withShadows", false);
		this.dataDateTime(ref this.lastBackup, "lastBackup", false);
		this.dataBool(ref this.diaperHelpDone, "diaperHelpDone", true);
		this.dataBool(ref this.diaperHelpSetupDone, "diaperHelpSetupDone", true);
		// Stored shadows take effect only when loading, since the setter handles changes at
		// runtime.
		if (this.loading)
			QualitySettings.shadows = this.withShadows ? ShadowQuality.HardOnly : ShadowQuality.Disable;
		// The first time this runs with diaperHelpSetupDone false, it sets that flag and copies
		// withAccount into diaperHelpDone, so existing accounts skip the diaper help. Afterwards
		// diaperHelpDone is left alone.
		if (!this.diaperHelpSetupDone) {
			this.diaperHelpSetupDone = true;
			this.diaperHelpDone = this.withAccount || this.diaperHelpDone;
		}
	}
}
