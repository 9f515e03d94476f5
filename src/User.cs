/*
 * Defines the per-user configuration synced from the server: credentials, colors, logos, which
 * games are active and each game's data. SerializableColor stores a color as four floats so it can
 * be serialized. User.updateFrom applies a remote copy only when its version differs, and merges
 * only the games marked active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;

[Serializable]
public class SerializableColor {
	public float _r;
	public float _g;
	public float _b;
	public float _a;
	protected Color _color;
	public SerializableColor() {
		// The default is opaque white.
		_r = _g = _b = _a = 1;
		_color = new Color (_r, _g, _b, _a);
	}
	public SerializableColor(float r, float g, float b) {
		_r = r;
		_g = g;
		_b = b;
		_a = 1;
		_color = new Color (_r, _g, _b, _a);
	}
	public SerializableColor(float r, float g, float b, float a) {
		_r = r;
		_g = g;
		_b = b;
		_a = a;
		_color = new Color (_r, _g, _b, _a);
	}
	public Color color {
		get {
			// The color is built fresh from the four floats each time, so it always reflects the
			// serialized fields.
			return new Color (_r, _g, _b, _a);
		}
		set { 
			_color = value;
			_r = _color.r;
			_g = _color.g;
			_b = _color.b;
			_a = _color.a;
		}
	}
}

[Serializable]
public class User : BasicData
{
	public string userName;
	public string password;
	public bool isDemo;

	public List<SerializableColor> interfaceColors;
	public List<SerializableColor> fontColors;

	public ExternalResource mainLogoHorizontal;
	public ExternalResource mainLogoVertical;

	public bool activeRegister;
	public bool activeMemory;
	public bool activeCats;
	public bool activeLetterSoup;
	public bool activeTrivia;
	public bool activeHang;

	public BasicGame memoryGame;
	public BasicGame catsGame;
	public BasicGame letterSoupGame;
	public BasicGame triviaGame;
	public BasicGame hangGame;

	public List<UserRegistration> registries;

	public User(string id = "")
	{
		this.id = id;
		memoryGame = new BasicGame();
		catsGame = new BasicGame();
		letterSoupGame = new BasicGame();
		triviaGame = new BasicGame();
		hangGame = new BasicGame();
		mainLogoHorizontal = new ExternalResource();
		mainLogoVertical = new ExternalResource();
		// Version 0 marks a user not yet filled from the server; ExpoSyncManager refuses a local
		// login with such a copy.
		version = 0;
		interfaceColors = new List<SerializableColor>();
		fontColors = new List<SerializableColor>();
	}

	public override void updateFrom(BasicData readOnlyRemote, bool ignoreVersion = false)
	{
		base.updateFrom(readOnlyRemote, ignoreVersion);

		// An equal version means nothing to apply, and the method returns before touching any
		// field, leaving isDirty as the base update left it.
		if (version != readOnlyRemote.version) {
			version = readOnlyRemote.version;
		} else {
			return;
		}

		// The active flags are copied first because they decide which games are merged below.
		activeRegister = ((User)readOnlyRemote).activeRegister;
		activeMemory = ((User)readOnlyRemote).activeMemory;
		activeCats = ((User)readOnlyRemote).activeCats;
		activeLetterSoup = ((User)readOnlyRemote).activeLetterSoup;
		activeTrivia = ((User)readOnlyRemote).activeTrivia;
		activeHang = ((User)readOnlyRemote).activeHang;

		isDirty = false;

		// An inactive game stays unchanged, even if the remote copy carries new data for it.
		if (activeMemory) {
			memoryGame.compareAndUpdate(((User)readOnlyRemote).memoryGame);
			isDirty = isDirty || memoryGame.isDirty;
		}

		if (activeCats) {
			catsGame.compareAndUpdate(((User)readOnlyRemote).catsGame);
			isDirty = isDirty || catsGame.isDirty;
		}

		if (activeLetterSoup) {
			letterSoupGame.compareAndUpdate(((User)readOnlyRemote).letterSoupGame);
			isDirty = isDirty || letterSoupGame.isDirty;
		}

		if (activeTrivia) {
			triviaGame.compareAndUpdate(((User)readOnlyRemote).triviaGame);
			isDirty = isDirty || triviaGame.isDirty;
		}

		if (activeHang) {
			hangGame.compareAndUpdate(((User)readOnlyRemote).hangGame);
			isDirty = isDirty || hangGame.isDirty;
		}

		// Logos are merged whatever the active flags say.
		mainLogoHorizontal.compareAndUpdate(((User)readOnlyRemote).mainLogoHorizontal);
		mainLogoVertical.compareAndUpdate(((User)readOnlyRemote).mainLogoVertical);
		// Color lists are replaced by the remote lists, not merged.
		interfaceColors = ((User)readOnlyRemote).interfaceColors;
		fontColors = ((User)readOnlyRemote).fontColors;
		isDirty = isDirty || mainLogoHorizontal.isDirty || mainLogoVertical.isDirty;
	}
}

[System.Serializable]
public class UserRegistration: BasicData
{
	public string name;
	public bool male;
	public int age;
	public string tel;
	public string mail;
	public DateTime date;
	public string source;
}
