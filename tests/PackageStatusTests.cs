/*
 * Checks PackageStatus, the persistent singleton that keeps the package list, against the test
 * server and the package tables, and then checks kMyPond's list operations. Times are Unix seconds
 * relative to now, built by Days, so Days(-0.5) lies twelve hours in the past. Info makes a
 * package that started a day ago with the given end time, which may be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Protocol;
using GameServer;
using UnityEngine;
using Xunit;

public class PackageStatusTests : ServerTest
{
	static long Days(double days)
	{
		return DateTimeOffset.UtcNow.AddDays(days).ToUnixTimeSeconds();
	}

	static PackageInfo Info(int tableIndex, long? end)
	{
		return new PackageInfo { tableIndex = tableIndex, StartUnixTime = Days(-1), EndUnixTime = end };
	}

	[Fact]
	public void Request_FillsTheListFromTheServerAndAFailureKeepsIt()
	{
		Account account = LogIn();
		account.Packages.Add(new PackageRecord { tableIndex = 5, StartUnixTime = Days(-1), EndUnixTime = Days(29) });
		account.Packages.Add(new PackageRecord { tableIndex = 1, StartUnixTime = Days(-2) });
		PackageStatus status = kSingletonPersistent<PackageStatus>.Instance;
		status.AddPackageInfo(Info(3, null));
		status.Request();
		Assert.True(Host.RunUntil(status.IsLoaded));
		// The server's two packages replace the local entry 3, in the order the server sent them.
		Assert.Equal(new[] { 5, 1 }, status.pkgInfos.Select(p => p.tableIndex));
		Assert.Equal(account.Packages[0].EndUnixTime, status.GetPackageInfo(5).EndUnixTime);

		// The instance is fetched again after Host.Reset, and the stale login key below makes the
		// next request fail.
		Host.Reset();
		status = kSingletonPersistent<PackageStatus>.Instance;
		status.AddPackageInfo(Info(3, null));
		Global.loginKey = "stale";
		status.Request();
		Assert.True(Host.RunUntil(status.IsLoaded));
		// The failed request still ends loading, and the list keeps the entry added before it.
		Assert.Equal(new[] { 3 }, status.pkgInfos.Select(p => p.tableIndex));
	}

	[Fact]
	public void IsAvailable_NoEntryIsAvailableAndAnExpiredOneIsNot()
	{
		PackageStatus status = kSingletonPersistent<PackageStatus>.Instance;
		Assert.True(status.IsAvailable(1));
		status.AddPackageInfo(Info(1, Days(-0.5)));
		Assert.False(status.IsAvailable(1));

		PackageInfo renewed = Info(1, Days(30));
		// An entry with the same table index takes the old one's place instead of being added next
		// to it.
		status.AddPackageInfo(renewed);
		Assert.Same(renewed, status.pkgInfos.Single());
		Assert.True(status.IsAvailable(1));
		Assert.Null(status.GetPackageInfo(2));
	}

	[Fact]
	public void Promotions_ArePerPlatformAndLastWhileOneOfTheirPackagesCanBeBought()
	{
		var off = new Table.delta_T_PackagePromotion.Data();
		Table.delta_T_PackagePromotion.Data androidOnly = TableManager.Instance.packagePromotion.GetData(2);
		Host.Platform = RuntimePlatform.IPhonePlayer;
		Assert.False(PackageStatus.IsAvailablePromotionForCurrentPlatform(androidOnly));
		Host.Platform = RuntimePlatform.Android;
		Assert.True(PackageStatus.IsAvailablePromotionForCurrentPlatform(androidOnly));
		Assert.False(PackageStatus.IsAvailablePromotionForCurrentPlatform(off));
		Host.Platform = RuntimePlatform.WindowsEditor;
		Assert.True(PackageStatus.IsAvailablePromotionForCurrentPlatform(off));

		// Promotion 2 sells packages 2 and 3.
		PackageStatus status = kSingletonPersistent<PackageStatus>.Instance;
		status.AddPackageInfo(Info(2, Days(-1)));
		// Package 2 has ended, but 3 has no entry and so counts as available, which keeps the
		// promotion on. Ending 3 as well ends the promotion.
		Assert.True(status.IsAvailablePromotion(2));
		status.AddPackageInfo(Info(3, Days(-1)));
		Assert.False(status.IsAvailablePromotion(2));
	}

	[Fact]
	public void MyPond_AddsRemovesAndClearsOnAnAccountChange()
	{
		List<string> errors = Errors();
		var pond = new kMyPond();
		PondInfo first = new PondInfo { ID = 7 }, second = new PondInfo { ID = 7 }, other = new PondInfo { ID = 9 };
		// Add returns the new entry's index, or -1 for null, and keeps both entries with ID 7.
		Assert.Equal(-1, pond.Add(null));
		Assert.Equal(0, pond.Add(first));
		Assert.Equal(1, pond.Add(second));
		Assert.Equal(2, pond.Add(other));

		pond.RemoveOfFishId(7);
		// RemoveOfFishId removed only the first entry with ID 7, so the second now sits at index
		// 0.
		Assert.Same(second, pond.GetListItem(0));
		Assert.True(pond.Remove(other));
		Assert.False(pond.Remove(other));
		Assert.Equal(1, pond.Count());

		pond.IsLoadPondInfos = true;
		pond.RemoveAll();
		Assert.Equal(0, pond.Count());
		Assert.False(pond.IsLoadPondInfos);
		Assert.Null(pond.GetListItem(0));
		Assert.Equal(2, errors.Count);
	}
}
