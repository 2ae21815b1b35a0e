namespace Telmelia.BIM.ELLELIA.ConstructionModel.Preselection
{
	using Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models;
	using Telmelia.BIM.ELLELIA.Core.Math;
	using Telmelia.BIM.ELLELIA.Database.Helper;
	using Telmelia.BIM.ELLELIA.Database.Model;
	using Telmelia.BIM.Shared;
	using Telmelia.BIM.Shared.Observable;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using Alignment = Telmelia.BIM.ELLELIA.Database.Model.Alignment;
	using Container2d = Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models.Container2d<Telmelia.BIM.ELLELIA.ConstructionModel.Preselection.Models.PreselectionWorkload>;

	/// <summary>
	/// Preselection loop list
	/// </summary>
	public sealed class PreselectionLoop : IObservable<PreselectionLoggerArgument>
	{
		/// <summary>
		/// The observer manager
		/// </summary>
		private readonly ObserverManager<PreselectionLoggerArgument> _observerManager = new ObserverManager<PreselectionLoggerArgument>();

		/// <summary>
		/// The system container
		/// </summary>
		private readonly SystemContainer _systemContainer;

		/// <summary>
		/// The filling assignment
		/// </summary>
		private readonly FillingAssignment _fillingAssignment;

		/// <summary>
		/// The current loop list
		/// </summary>
		private readonly List<PreselectionWorkload> _currentLoopList = [];

		/// <summary>
		/// The workload
		/// </summary>
		private Container2d _workload;

		/// <summary>
		/// The counter
		/// </summary>
		private int _counter;
		/// <summary>
		/// Maximum number of candidate sections kept per item, set once per Execute from the grid
		/// size.
		/// </summary>
		private int _filteringDepth;

		/// <summary>
		/// Initializes a new instance of the <see cref="PreselectionLoop"/> class.
		/// </summary>
		/// <param name="systemContainer">The system container.</param>
		/// <param name="fillingAssignment">The filling assignment.</param>
		/// <exception cref="System.ArgumentNullException">
		/// systemContainer
		/// or
		/// fillingAssignment
		/// </exception>
		public PreselectionLoop(SystemContainer systemContainer, FillingAssignment fillingAssignment)
		{
			_systemContainer = systemContainer ?? throw new ArgumentNullException(nameof(systemContainer));
			_fillingAssignment = fillingAssignment ?? throw new ArgumentNullException(nameof(fillingAssignment));
		}

		/// <summary>
		/// Subscribes to Observable
		/// </summary>
		/// <param name="observer">The observer</param>
		/// <returns>The Identifier of this Observable</returns>
		public IDisposable Subscribe(IObserver<PreselectionLoggerArgument> observer)
		{
			return _observerManager.Subscribe(observer);
		}

		/// <summary>
		/// Executes the preselection.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		/// <param name="modifiedWorkload">The modified workload.</param>
		/// <returns>The preselection result</returns>
		/// <exception cref="System.ArgumentNullException">configuration</exception>
		public PreselectionResult Execute(PreselectionConfiguration configuration, out Container2d modifiedWorkload)
		{
			if (configuration == null)
			{
				throw new ArgumentNullException(nameof(configuration));
			}

			modifiedWorkload = null;
			_workload = configuration.Workload;
			_currentLoopList.Clear();
			// Half the grid size rounded up, so odd sizes count the middle row or column too. A 5
			// x 3 grid gives midX 3 and midY 2, which caps every candidate list at 6 sections
			// through _filteringDepth.
			var midX = (configuration.Workload.Columns + 1) / 2;
			var midY = (configuration.Workload.Rows + 1) / 2;

			// Upper bound for how many ranked candidates
			// AllPossibleSectionConsideringRelationsOrdered keeps per item; smaller grids try
			// fewer alternatives before backtracking.
			_filteringDepth = midX * midY;

			// Get start items
			IEnumerable<PreselectionWorkload> startItems = configuration.StartItems.Select(guid => _workload.Single(item => item != null && item.Guid.Equals(guid)));
			var loopList = new List<PreselectionWorkload>();
			loopList.AddRange(startItems);

			// Items below this index are the caller's start items; backtracking never drops them
			// from loopList, only items added later.
			var startItemCount = loopList.Count;
			_counter = 0;
			var doSectionAdjustment = true;

			// The counter walks forward on success and back on failure. Falling below zero means
			// even the first start item has no fitting section left, which ends the loop as
			// Failed.
			while (_counter < loopList.Count && _counter >= 0)
			{
				/*Get collected items where all sections adjustments need to be done and have the current filling set*/

				PreselectionWorkload currentPreselectionItem = loopList[_counter];

				Point position = currentPreselectionItem.ArrayPosition;
				int row = position.Y;
				int col = position.X;

				// Calculate possible section instances for index
				if (currentPreselectionItem.CalculateNewPossibleSections)
				{
					// Candidates are rebuilt only after a backtrack has reset this flag, so the
					// queue keeps its remaining alternatives while the loop moves between items.
					List<SectionInstance> possibleSectionInstances = AllPossibleSectionConsideringRelationsOrdered(currentPreselectionItem);
					currentPreselectionItem.CurrentPossibleSectionInstances.Clear();
					foreach (SectionInstance sectionInstance in possibleSectionInstances)
					{
						currentPreselectionItem.CurrentPossibleSectionInstances.Enqueue(sectionInstance);
					}

					currentPreselectionItem.CalculateNewPossibleSections = false;
				}

				// Load section if necessary
				if (SectionValid(currentPreselectionItem) && !currentPreselectionItem.SectionCheckedAndInvalid)
				{
					// A still-valid current section is tried first so an existing solution is kept
					// where possible and only changed when it no longer fits.
					SectionInstance sectionInstance = currentPreselectionItem.CurrentSection;
					var sectionInstances = new List<SectionInstance> { sectionInstance };

					// Move section to front
					List<SectionInstance> sectionsWithoutCurrentSection = currentPreselectionItem.CurrentPossibleSectionInstances.ToList();
					// Sections match on id and mirroring, so the mirrored and unmirrored instance
					// of one section are treated as different candidates.
					_ = sectionsWithoutCurrentSection.RemoveAll(section =>
						section.Section.Id == sectionInstance.Section.Id && section.IsInstanceMirrored == sectionInstance.IsInstanceMirrored);

					sectionInstances.AddRange(sectionsWithoutCurrentSection);
					currentPreselectionItem.CurrentPossibleSectionInstances.Clear();

					foreach (SectionInstance orderedSectionInstance in sectionInstances)
					{
						currentPreselectionItem.CurrentPossibleSectionInstances.Enqueue(orderedSectionInstance);
					}
				}

				// Move invalid section to the end
				if (currentPreselectionItem.CurrentSection is not null && currentPreselectionItem.SectionCheckedAndInvalid)
				{
					// An item marked invalid by a backtrack drops its current section and
					// mirroring pair from the queue, so the same failing choice is not dequeued
					// again.
					var sectionInstances = currentPreselectionItem.CurrentPossibleSectionInstances.Where(section =>
						section.Section.Id != currentPreselectionItem.CurrentSection.Section.Id ||
						(section.Section.Id == currentPreselectionItem.CurrentSection.Section.Id && !(section.IsInstanceMirrored == currentPreselectionItem.CurrentSection.IsInstanceMirrored))).ToList();

					currentPreselectionItem.CurrentPossibleSectionInstances.Clear();

					foreach (SectionInstance sectionInstance in sectionInstances)
					{
						currentPreselectionItem.CurrentPossibleSectionInstances.Enqueue(sectionInstance);
					}
				}

				// Stays false unless some candidate succeeds below; a false value both triggers
				// backtracking and, at loop end, yields Failed.
				doSectionAdjustment = false;

				if (currentPreselectionItem.CurrentPossibleSectionInstances.Count == 0)
				{
					// Section id -1 tells listeners that this item had no candidate at all.
					_observerManager.OnNext(new PreselectionLoggerArgument(-1, false, _counter, currentPreselectionItem.Guid, new Point(col, row)));
				}
				else
				{
					while (currentPreselectionItem.CurrentPossibleSectionInstances.Count > 0)
					{
						// Each attempt records only the neighbours it changed, so a failed attempt
						// can be undone exactly.
						_currentLoopList.Clear();
						SectionInstance itemSectionInstance = currentPreselectionItem.CurrentPossibleSectionInstances.Dequeue();
						if (!DoSectionLoopFor(currentPreselectionItem, itemSectionInstance))
						{
							// Undo every neighbour change of the failed attempt. Each
							// SetSectionOfItem enqueued one history entry, and taking the newest
							// entry restores the section held before it.
							foreach (PreselectionWorkload item in _currentLoopList)
							{
								item.IndexOfSectionAdjustment = -1;
								item.AlreadyChecked = false;
								var history = item.SectionHistory.ToList();
								SectionInstance section = history[history.Count - 1];
								item.SectionHistory.Clear();
								foreach (SectionInstance entry in history.Take(history.Count - 1))
								{
									item.SectionHistory.Enqueue(entry);
								}

								item.CurrentSection = section;
							}

							_observerManager.OnNext(new PreselectionLoggerArgument(itemSectionInstance.Section.Id, itemSectionInstance.IsInstanceMirrored, _counter,
								currentPreselectionItem.Guid, new Point(col, row)));
						}
						else
						{
							doSectionAdjustment = true;
							// Neighbours changed by the successful attempt join the work list so
							// their own neighbours get checked in later passes; Contains keeps
							// each item in the list once.
							loopList.AddRange(_currentLoopList.Where(currentLoopItem => !loopList.Contains(currentLoopItem)).ToList());

							_observerManager.OnNext(new PreselectionLoggerArgument(itemSectionInstance.Section.Id, itemSectionInstance.IsInstanceMirrored, _counter, currentPreselectionItem.Guid,
								new Point(col, row), true));

							break;
						}
					}
				}

				if (!doSectionAdjustment)
				{
					// Backtrack: this item is reset so it rebuilds its candidates when it is
					// reached again with different neighbour sections.
					currentPreselectionItem.CalculateNewPossibleSections = true;
					currentPreselectionItem.IndexOfSectionAdjustment = -1;
					currentPreselectionItem.AlreadyChecked = false;
					_counter--;
					if (_counter >= 0)
					{
						// The previous item is marked invalid, so its next pass removes its
						// current section and tries the next alternative.
						PreselectionWorkload changedWorkload = loopList[_counter];
						changedWorkload.IndexOfSectionAdjustment = -1;
						changedWorkload.AlreadyChecked = false;
						changedWorkload.SectionCheckedAndInvalid = true;
						var newLoopList = new List<PreselectionWorkload>();
						for (var i = 0; i < loopList.Count; i++)
						{
							PreselectionWorkload preselectionItem = loopList[i];
							if (i >= startItemCount)
							{
								// Items added because of the step being undone are removed from
								// the list; start items are always kept.
								if (preselectionItem.IndexOfSectionAdjustment == _counter)
								{
									preselectionItem.AlreadyChecked = false;
									preselectionItem.IndexOfSectionAdjustment = -1;
								}
								else
								{
									newLoopList.Add(preselectionItem);
								}
							}
							else
							{
								newLoopList.Add(preselectionItem);
							}
						}

						loopList.Clear();
						loopList.AddRange(newLoopList);
					}
				}
				else
				{
					currentPreselectionItem.SectionCheckedAndInvalid = false;
					currentPreselectionItem.CalculateNewPossibleSections = false;
					// Records which step fixed this item, so a later backtrack to that step can
					// find and drop items added by it.
					currentPreselectionItem.IndexOfSectionAdjustment = _counter;
					_counter++;
				}
			}

			// Failed only when the last pass found no candidate. Otherwise FoundNew if any item's
			// section changed, and FoundExisting if the existing sections all held.
			PreselectionResult result = !doSectionAdjustment
				? PreselectionResult.Failed
				: loopList.Exists(preselectionItem => preselectionItem.SectionChanged)
					? PreselectionResult.FoundNew
					: PreselectionResult.FoundExisting;

			modifiedWorkload = _workload;

			// Listeners are told the run is complete on every path that returns a result.
			_observerManager.OnCompleted();
			return result;
		}

		/// <summary>
		/// Sections the valid.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns>is Valid</returns>
		private bool SectionValid(PreselectionWorkload preselectionItem)
		{
			if (preselectionItem.CurrentSection is null)
			{
				return false;
			}

			// A section is valid only if it still meets the item's profile requirements and is
			// among the item's possible sections by id.
			ProfileCombination profileCombination = ProfileCombination.FromSectionInstance(preselectionItem.CurrentSection);
			if (!preselectionItem.Profiles.Matches(profileCombination))
			{
				return false;
			}

			return AllPossibleSections(preselectionItem)
				.Select(sectionInstance => sectionInstance.Section.Id).Contains(preselectionItem.CurrentSection.Section.Id);
		}

		/// <summary>
		/// Does the section loop for.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <param name="section">The section.</param>
		/// <returns>Operation succeeded</returns>
		private bool DoSectionLoopFor(PreselectionWorkload preselectionItem, SectionInstance section)
		{
			// The section is set before the neighbour checks, because those checks read this
			// item's CurrentSection.
			preselectionItem.CurrentSection = section;
			// Continuous neighbours are fixed first; the orthogonal checks then see their updated
			// sections.
			if (!DoSectionLoopContinuous(preselectionItem))
			{
				return false;
			}

			if (!DoSectionLoopOrthogonal(preselectionItem))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Does the section loop for orthogonal directions.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns>Operation succeeded</returns>
		private bool DoSectionLoopOrthogonal(PreselectionWorkload preselectionItem)
		{
			// Set to already checked
			preselectionItem.AlreadyChecked = true;

			// Get orthogonal neighbours to set both
			GetOrthogonalNeighbours(preselectionItem, out PreselectionWorkload bottomLeftNeighbourOfGridItem, out PreselectionWorkload bottomRightNeighbourOfGridItem,
				out PreselectionWorkload topLeftNeighbourOfGridItem, out PreselectionWorkload topRightNeighbourOfGridItem);

			// Vertical Instance
			if (bottomLeftNeighbourOfGridItem is not null && !SetSectionOrthogonal(bottomLeftNeighbourOfGridItem))
			{
				return false;
			}

			// Horizontal element. The workload's alignment is the edge's own (AlignmentUtils: Vertical
			// for an edge on an X grid line); the neighbour rules of this loop read it that way.
			if (preselectionItem.Alignment == Alignment.Vertical)
			{
				if (bottomRightNeighbourOfGridItem is not null && !SetSectionOrthogonal(bottomRightNeighbourOfGridItem))
				{
					return false;
				}

				if (topLeftNeighbourOfGridItem is not null && !SetSectionOrthogonal(topLeftNeighbourOfGridItem))
				{
					return false;
				}
			}
			else
			{
				if (topLeftNeighbourOfGridItem is not null && !SetSectionOrthogonal(topLeftNeighbourOfGridItem))
				{
					return false;
				}

				if (bottomRightNeighbourOfGridItem is not null && !SetSectionOrthogonal(bottomRightNeighbourOfGridItem))
				{
					return false;
				}
			}

			// Vertical Instance top right item of grid item
			if (topRightNeighbourOfGridItem is not null && !SetSectionOrthogonal(topRightNeighbourOfGridItem))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sets the section orthogonal.
		/// </summary>
		/// <param name="orthogonal">The item.</param>
		/// <returns>Operation succeeded</returns>
		private bool SetSectionOrthogonal(PreselectionWorkload orthogonal)
		{
			// Items already fixed in this attempt keep their section; only unchecked ones are
			// given their best-ranked candidate.
			if (orthogonal.AlreadyChecked)
			{
				return true;
			}

			SectionInstance sectionInstance = AllPossibleSectionConsideringRelationsOrdered(orthogonal).FirstOrDefault();
			if (sectionInstance is null)
			{
				return false;
			}

			SetSectionOfItem(orthogonal, sectionInstance);

			return true;
		}

		/// <summary>
		/// Does the section loop for continuous neighbour.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns>Operation succeeded</returns>
		/// <exception cref="ArgumentOutOfRangeException">preselectionItem</exception>
		private bool DoSectionLoopContinuous(PreselectionWorkload preselectionItem)
		{
			// Marked before recursing so the chain of continuing bars cannot loop back onto this
			// item.
			preselectionItem.AlreadyChecked = true;

			var continuousNeighbours = GetContinuousNeighbours(preselectionItem);

			foreach (PreselectionWorkload continuousItem in continuousNeighbours)
			{
				if (!SetSectionContinuous(continuousItem))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Sets the section continuous.
		/// </summary>
		/// <param name="continuousItem">The continuous item.</param>
		/// <returns>Operation succeeded</returns>
		private bool SetSectionContinuous(PreselectionWorkload continuousItem)
		{
			if (continuousItem.AlreadyChecked)
			{
				return true;
			}

			// Get first possible section
			SectionInstance sectionInstance = AllPossibleSectionConsideringRelationsOrdered(continuousItem).FirstOrDefault();

			if (sectionInstance is null)
			{
				return false;
			}

			// Set is
			SetSectionOfItem(continuousItem, sectionInstance);

			// Do continuous loop with given element if continuous
			return DoSectionLoopContinuous(continuousItem);
		}

		/// <summary>
		/// Sets the section of item.
		/// </summary>
		/// <param name="preselectionItem">Preselection item to change the section to for</param>
		/// <param name="section">New section selected</param>
		private void SetSectionOfItem(PreselectionWorkload preselectionItem, SectionInstance section)
		{
			// The old section, null included, is queued so a failed attempt can restore it in
			// Execute.
			preselectionItem.SectionHistory.Enqueue(preselectionItem.CurrentSection);
			preselectionItem.CurrentSection = section;
			// Tags the item with the current step for later backtracking.
			preselectionItem.IndexOfSectionAdjustment = _counter;
			_currentLoopList.Add(preselectionItem);
		}

		/// <summary>
		/// Determines whether [is profile check needed] [the specified continuous item].
		/// </summary>
		/// <param name="continuousItem">The continuous item.</param>
		/// <param name="item">The item.</param>
		/// <param name="sectionofContinuousItem">The sectionof continuous item.</param>
		/// <param name="profile">The profile.</param>
		/// <returns></returns>
		private bool NeedSameProfile(PreselectionWorkload continuousItem, PreselectionWorkload item, SectionInstance sectionofContinuousItem, out int? profile)
		{
			CheckForSameInsertionSide(item, continuousItem, true, out bool needSameSide1, out bool needSameSide2);
			var sectionContinuousItemIsProfile = sectionofContinuousItem.Section.GetTypeOfProfile() != TypeOfProfile.Normal;
			var currentItemIsProfile = continuousItem.CurrentSection.Section.GetTypeOfProfile() != TypeOfProfile.Normal;

			// When either section is a special profile, both insertion sides must be shared; for
			// two normal sections one shared side is enough.
			bool needSameProfile = (sectionContinuousItemIsProfile || currentItemIsProfile)
				? needSameSide1 && needSameSide2
				: needSameSide1 || needSameSide2;

			// Two normal sections always need the same profile, whatever the sides.
			needSameProfile = needSameProfile || (!sectionContinuousItemIsProfile && !currentItemIsProfile);

			// A special current section with a normal candidate takes its profile from the normal
			// bars of the profile bar, and that can be null.
			profile = currentItemIsProfile && !sectionContinuousItemIsProfile
				? GetProfileOfProfileBar(item)
				: continuousItem.CurrentSection.Section.Profile;

			return needSameProfile;
		}

		/// <summary>
		/// Finds the matching section for.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <param name="possibleSections">The possible sections.</param>
		/// <param name="bestFoundSection">The best found section.</param>
		/// <returns></returns>
		private bool FindMatchingSectionFor(PreselectionWorkload preselectionItem, IReadOnlyList<SectionInstance> possibleSections, out SectionInstance bestFoundSection)
		{
			bestFoundSection = preselectionItem.CurrentSection is null
				? null
				: possibleSections.FirstOrDefault(item => item.Section.Id == preselectionItem.CurrentSection.Section.Id);

			return bestFoundSection is not null;
		}

		/// <summary>
		/// Tries the find matching section for.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <param name="sectionInstance">The section instance.</param>
		/// <returns></returns>
		private bool TryFindMatchingSectionFor(PreselectionWorkload preselectionItem, out SectionInstance sectionInstance)
		{
			sectionInstance = null;
			// An item that already has a section is taken as it is, without checking against its
			// possible sections.
			if (preselectionItem.CurrentSection is not null)
			{
				sectionInstance = preselectionItem.CurrentSection;
				return true;
			}

			var possibleSections = AllPossibleSections(preselectionItem).ToList();
			if (possibleSections.Count == 0)
			{
				return false;
			}

			// Without a section, a section already used by another bar in the same profile bar is
			// preferred.
			IReadOnlyList<PreselectionWorkload> profileBar = GetProfileBar(preselectionItem);
			foreach (PreselectionWorkload workload in profileBar)
			{
				if (FindMatchingSectionFor(workload, possibleSections, out SectionInstance bestFoundSection))
				{
					sectionInstance = bestFoundSection;
					return true;
				}
			}

			// Otherwise the section with the most favorite flag bits set wins; OrderByDescending
			// is stable, so ties keep database order.
			var possibleSectionsOrdered = possibleSections.OrderByDescending(item => MathUtils.CountBits((int)item.Section.Favorite)).ToList();

			if (possibleSectionsOrdered.Count == 0)
			{
				return false;
			}

			sectionInstance = possibleSectionsOrdered.First();
			return true;
		}

		/// <summary>
		/// Checks for same insertion side.
		/// </summary>
		/// <param name="continuousItem">The continuous item.</param>
		/// <param name="currentItem">The current item.</param>
		/// <param name="considerDoubleCasement">if set to <c>true</c> [consider double casement].</param>
		/// <param name="sharingSide1Insertion">The sharing insertion.</param>
		/// <param name="sharingSide2Insertion">The sharing side insertion.</param>
		private void CheckForSameInsertionSide(PreselectionWorkload continuousItem, PreselectionWorkload currentItem, bool considerDoubleCasement, out bool sharingSide1Insertion,
			out bool sharingSide2Insertion)
		{
			Point continuousItemPoint = continuousItem.ArrayPosition;
			Point currentItemPoint = currentItem.ArrayPosition;
			Alignment currentAlignment = currentItem.Alignment.Value;

			switch (currentAlignment)
			{
				case Alignment.Vertical:
					// The lower of the two items is used, so both argument orders check the same
					// crossing point.
					PreselectionWorkload currentItemForSameSide1 = currentItemPoint.Y > continuousItemPoint.Y ? continuousItem : currentItem;

					GetOrthogonalNeighbours(currentItemForSameSide1, out _, out _,
						out PreselectionWorkload topLeftNeighbourOfGridItem,
						out PreselectionWorkload topRightNeighbourOfGridItem);

					sharingSide1Insertion = topLeftNeighbourOfGridItem is null;
					sharingSide2Insertion = topRightNeighbourOfGridItem is null;
					break;
				case Alignment.Horizontal:
					PreselectionWorkload currentItemForSameSide2 = currentItemPoint.X > continuousItemPoint.X ? continuousItem : currentItem;

					GetOrthogonalNeighbours(currentItemForSameSide2, out _,
						out PreselectionWorkload bottomRightNeighbourOfGridItem,
						out _, out PreselectionWorkload topRightNeighbourOfVerticalItem);

					// On vertical bars a double-casement neighbour counts as sharing when asked
					// to; a neighbour with no section also counts, since null compares unequal to
					// 0.
					sharingSide1Insertion = topRightNeighbourOfVerticalItem is null ||
						(considerDoubleCasement && (topRightNeighbourOfVerticalItem.CurrentSection?.Section.DoubleCasement != 0));

					sharingSide2Insertion = bottomRightNeighbourOfGridItem is null ||
						(considerDoubleCasement && (bottomRightNeighbourOfGridItem.CurrentSection?.Section.DoubleCasement != 0));
					break;
				default:
					throw new ArgumentOutOfRangeException("alignment");
			}
		}

		/// <summary>
		/// Gets the neighbour of grid item.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <param name="bottomLeft">The first neighbour of grid item.</param>
		/// <param name="bottomRight">The second neighbour of grid item.</param>
		/// <param name="topLeft">The third neighbour of grid item.</param>
		/// <param name="topRight">The fourth neighbour of grid item.</param>
		private void GetOrthogonalNeighbours(
			PreselectionWorkload preselectionItem,
			out PreselectionWorkload bottomLeft,
			out PreselectionWorkload bottomRight,
			out PreselectionWorkload topLeft,
			out PreselectionWorkload topRight)
		{
			var row = preselectionItem.ArrayPosition.Y;
			var column = preselectionItem.ArrayPosition.X;

			// Crossing bars lie diagonally at a distance of one cell; missing ones at the grid
			// edges are null.
			bottomLeft = row - 1 >= 0 && column - 1 >= 0 ? _workload[row - 1, column - 1] : null;
			bottomRight = row - 1 >= 0 && column + 1 <= _workload.Columns - 1 ? _workload[row - 1, column + 1] : null;

			topLeft = row + 1 <= _workload.Rows - 1 && column - 1 >= 0 ? _workload[row + 1, column - 1] : null;
			topRight = row + 1 <= _workload.Rows - 1 && column + 1 <= _workload.Columns - 1 ? _workload[row + 1, column + 1] : null;
		}

		/// <summary>
		/// Gets the continuous neighbours.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <param name="previous">The previous.</param>
		/// <param name="continuous">The continuous.</param>
		/// <exception cref="ArgumentOutOfRangeException">Alignment</exception>
		private void GetContinuousNeighbours(PreselectionWorkload preselectionItem, out PreselectionWorkload previous,
			out PreselectionWorkload continuous)
		{
			Point arrayPosition = preselectionItem.ArrayPosition;
			var row = arrayPosition.Y;
			var col = arrayPosition.X;

			switch (preselectionItem.Alignment)
			{
				case Alignment.Vertical:
					// Continuing bars of the same run are two cells away along the bar's
					// direction, skipping the crossing cell.
					previous = row - 2 >= 0 ? _workload[row - 2, col] : null;
					continuous = row + 2 <= _workload.Rows - 1 ? _workload[row + 2, col] : null;
					break;
				case Alignment.Horizontal:
					previous = col - 2 >= 0 ? _workload[row, col - 2] : null;
					continuous = col + 2 <= _workload.Columns - 1 ? _workload[row, col + 2] : null;
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(Alignment));
			}
		}

		/// <summary>
		/// Gets the continuous neighbours.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns>Continuous neighbours</returns>
		private IReadOnlyList<PreselectionWorkload> GetContinuousNeighbours(PreselectionWorkload preselectionItem)
		{
			GetContinuousNeighbours(preselectionItem, out PreselectionWorkload previous,
				out PreselectionWorkload continuous);

			var neighbours = new List<PreselectionWorkload>();
			if (previous is not null) neighbours.Add(previous);
			if (continuous is not null) neighbours.Add(continuous);

			return neighbours;
		}

		/// <summary>
		/// Gets the profile of profile bar.
		/// </summary>
		/// <param name="preselectionItem"></param>
		/// <returns></returns>
		private int? GetProfileOfProfileBar(PreselectionWorkload preselectionItem)
		{
			IReadOnlyList<PreselectionWorkload> profileBar = GetProfileBar(preselectionItem);
			int? profile = null;
			HashSet<int> profiles = [];

			foreach (PreselectionWorkload preselectionWorkload in profileBar)
			{
				// Only normal profiles count; a single distinct profile decides, while none or
				// several give null.
				if (preselectionWorkload is not null && preselectionWorkload.CurrentSection?.Section.GetTypeOfProfile() == TypeOfProfile.Normal)
				{
					profiles.Add(preselectionWorkload.CurrentSection.Section.Profile);
				}
			}

			if (profiles.Count == 1)
			{
				profile = profiles.First();
			}

			return profile;
		}

		/// <summary>
		/// Gets the profile bar.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns></returns>
		private IReadOnlyList<PreselectionWorkload> GetProfileBar(PreselectionWorkload preselectionItem)
		{
			Point position = preselectionItem.ArrayPosition;
			var items = new List<PreselectionWorkload>();

			// Get vertical neighbours
			switch (preselectionItem.Alignment)
			{
				case Alignment.Vertical:
					// Bars in odd rows or columns up to the second-to-last form the profile bar.
					for (var row = 1; row < _workload.Rows - 1; row += 2)
					{
						if (_workload[row, position.X] != null)
						{
							items.Add(_workload[row, position.X]);
						}
					}

					break;
				case Alignment.Horizontal:
					for (var column = 1; column < _workload.Columns - 1; column += 2)
					{
						if (_workload[position.Y, column] != null)
						{
							items.Add(_workload[position.Y, column]);
						}
					}

					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(Alignment));
			}


			return items;
		}

		/// <summary>
		/// Filters the possible sections using ortho relations.
		/// </summary>
		/// <param name="sectionInstances">The section instances.</param>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns></returns>
		private IReadOnlyList<SectionInstance> FilteredPossibleSectionsUsingOrthoRelations(IReadOnlyList<SectionInstance> sectionInstances, PreselectionWorkload preselectionItem)
		{
			var filteredPossibleSectionInstances = new List<SectionInstance>();

			GetOrthogonalNeighbours(preselectionItem, out PreselectionWorkload bottomLeftNeighbourOfGridItem,
				out PreselectionWorkload bottomRightNeighbourOfGridItem,
				out PreselectionWorkload topLeftNeighbourOfGridItem,
				out PreselectionWorkload topRightNeighbourOfGridItem);

			Alignment orthoElementAlignment = preselectionItem.Alignment.Value;

			foreach (SectionInstance item in sectionInstances)
			{
				var itemIsInstanceMirrored = item.IsInstanceMirrored;
				var itemSectionId = item.Section.Id;

				if (orthoElementAlignment == Alignment.Horizontal)
				{
					// The neighbours only filter after they are checked, since unchecked ones hold
					// sections that may still change. The top pair checks the relation with
					// mirroring inverted.
					if ((bottomLeftNeighbourOfGridItem is not null && bottomLeftNeighbourOfGridItem.AlreadyChecked && !bottomLeftNeighbourOfGridItem.CurrentSection.Side2.RelationTo(itemSectionId, itemIsInstanceMirrored))
						|| (bottomRightNeighbourOfGridItem is not null && bottomRightNeighbourOfGridItem.AlreadyChecked && !bottomRightNeighbourOfGridItem.CurrentSection.Side1.RelationTo(itemSectionId, itemIsInstanceMirrored))
						|| (topLeftNeighbourOfGridItem is not null && topLeftNeighbourOfGridItem.AlreadyChecked && !topLeftNeighbourOfGridItem.CurrentSection.Side2.RelationTo(itemSectionId, !itemIsInstanceMirrored))
						|| (topRightNeighbourOfGridItem is not null && topRightNeighbourOfGridItem.AlreadyChecked && !topRightNeighbourOfGridItem.CurrentSection.Side1.RelationTo(itemSectionId, !itemIsInstanceMirrored)))
					{
						continue;
					}
				}
				else if (orthoElementAlignment == Alignment.Vertical)
				{
					if ((bottomLeftNeighbourOfGridItem is not null && bottomLeftNeighbourOfGridItem.AlreadyChecked && !bottomLeftNeighbourOfGridItem.CurrentSection.Side1.RelationTo(itemSectionId, !itemIsInstanceMirrored))
						|| (topLeftNeighbourOfGridItem is not null && topLeftNeighbourOfGridItem.AlreadyChecked && !topLeftNeighbourOfGridItem.CurrentSection.Side2.RelationTo(itemSectionId, !itemIsInstanceMirrored))
						|| (bottomRightNeighbourOfGridItem is not null && bottomRightNeighbourOfGridItem.AlreadyChecked && !bottomRightNeighbourOfGridItem.CurrentSection.Side1.RelationTo(itemSectionId, itemIsInstanceMirrored))
						|| (topRightNeighbourOfGridItem is not null && topRightNeighbourOfGridItem.AlreadyChecked && !topRightNeighbourOfGridItem.CurrentSection.Side2.RelationTo(itemSectionId, itemIsInstanceMirrored)))
					{
						continue;
					}
				}

				filteredPossibleSectionInstances.Add(item);
			}

			return filteredPossibleSectionInstances;
		}

		/// <summary>
		/// Filters the possible sections using continuous relations.
		/// </summary>
		/// <param name="possibleSections">The possible sections.</param>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns>Filtered sections</returns>
		private IReadOnlyList<SectionInstance> FilteredPossibleSectionsUsingContinuousRelations(IReadOnlyList<SectionInstance> possibleSections, PreselectionWorkload preselectionItem)
		{
			IReadOnlyList<PreselectionWorkload> continuousNeighbours = GetContinuousNeighbours(preselectionItem);
			if (continuousNeighbours.Count == 0)
			{
				return possibleSections;
			}

			IReadOnlyList<SectionInstance> filteredSections = possibleSections;
			foreach (PreselectionWorkload continuousItem in continuousNeighbours)
			{
				// Continuous neighbours not yet fixed do not filter.
				if (!continuousItem.AlreadyChecked || !TryFindMatchingSectionFor(preselectionItem, out SectionInstance itemSection))
				{
					continue;
				}

				if (!NeedSameProfile(continuousItem, preselectionItem, itemSection, out int? profile) || !profile.HasValue)
				{
					continue;
				}

				int bottomProfile = continuousItem.CurrentSection.Section.BottomProfile;
				CheckForSameInsertionSide(continuousItem, preselectionItem, false,
					out bool sharingSide1, out bool sharingSide2);

				// Sections must match profile and bottom profile, and the profile of each shared
				// insertion side.
				filteredSections = filteredSections.Where(sectionInstance =>
					sectionInstance.Section.Profile == profile.Value &&
					sectionInstance.Section.BottomProfile == bottomProfile &&
					(!sharingSide1 || sectionInstance.Side1.Profile == continuousItem.CurrentSection.Side1.Profile) &&
					(!sharingSide2 || sectionInstance.Side2.Profile == continuousItem.CurrentSection.Side2.Profile)).ToList();

				// Asymmetric neighbours also need the same combined mirroring.
				if (!continuousItem.CurrentSection.Section.Symmetrical)
				{
					filteredSections = filteredSections.Where(item => item.IsMirroredCombined == continuousItem.CurrentSection.IsMirroredCombined).ToList();
				}
			}

			return filteredSections;
		}

		/// <summary>
		/// Alls the possible section considering relations ordered.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns></returns>
		private List<SectionInstance> AllPossibleSectionConsideringRelationsOrdered(PreselectionWorkload preselectionItem)
		{
			IReadOnlyList<SectionInstance> sectionInstances = AllPossibleSectionConsideringRelations(preselectionItem);

			// For a more optimized sorting, move internally selected item to the beginning of the list if the item exists
			if (!TryFindMatchingSectionFor(preselectionItem, out SectionInstance currentSectionInstance))
			{
				return [];
			}

			var sectionInstanceRelationship = new SectionInstanceRelationship(currentSectionInstance);

			// Sections with the item's required profile come first, then higher relation rating,
			// cut to the filtering depth.
			return sectionInstances
				.OrderBy(section => section.Section.Profile != preselectionItem.Profiles.Profile.Content)
				.ThenByDescending(sectionInstanceRelationship.Rate)
				.Take(_filteringDepth).ToList();
		}

		/// <summary>
		/// Alls the possible section considering relations.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns></returns>
		private IReadOnlyList<SectionInstance> AllPossibleSectionConsideringRelations(PreselectionWorkload preselectionItem)
		{
			// Get all section instances
			IReadOnlyList<SectionInstance> sectionInstances = AllPossibleSections(preselectionItem);

			// Filter section instances to ortho directions
			IReadOnlyList<SectionInstance> filteredPossibleSectionInstances = FilteredPossibleSectionsUsingOrthoRelations(
				sectionInstances, preselectionItem);

			// Filter section instances to continuous direction
			return FilteredPossibleSectionsUsingContinuousRelations(
				filteredPossibleSectionInstances, preselectionItem);
		}

		/// <summary>
		/// Alls the possible sections.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns></returns>
		private IReadOnlyList<SectionInstance> AllPossibleSections(PreselectionWorkload preselectionItem)
		{
			// Cached per item; the list depends only on the item's sides, alignment and profile
			// requirements.
			if (preselectionItem.PossibleSectionInstancesCache is not null)
			{
				return preselectionItem.PossibleSectionInstancesCache;
			}

			// Filter section instances to filter
			List<SectionInstance> preFilteredSectionInstances = Enumerable.Empty<SectionInstance>()
				.Concat(GetPossibleSections(preselectionItem))
				.Distinct(new SectionIdEqualityComparer())
				.ToList();

			if (preselectionItem.Profiles.AnyRequirement())
			{
				preFilteredSectionInstances = preFilteredSectionInstances
					.Where(section => preselectionItem.Profiles.Matches(ProfileCombination.FromSectionInstance(section)))
					.ToList();
			}

			preselectionItem.PossibleSectionInstancesCache = preFilteredSectionInstances;

			return preselectionItem.PossibleSectionInstancesCache;
		}

		/// <summary>
		/// Gets the possible sections.
		/// </summary>
		/// <param name="preselectionItem">The preselection item.</param>
		/// <returns></returns>
		private List<SectionInstance> GetPossibleSections(PreselectionWorkload preselectionItem)
		{
			DatabaseSashType side1SashType = preselectionItem.Side1.SashType;
			DatabaseSashType side2SashType = preselectionItem.Side2.SashType;

			FillingType side1FillingType = preselectionItem.Side1.FillingType;
			FillingType side2FillingType = preselectionItem.Side2.FillingType;

			var side1Rail = preselectionItem.Side1.Rail;
			var side2Rail = preselectionItem.Side2.Rail;

			Alignment itemAlignment = preselectionItem.Alignment.Value;

			// Both sides' rails must match exactly.
			return _systemContainer.Suite.Item.GetSections(itemAlignment, side1SashType, side2SashType, side1FillingType, side2FillingType, _fillingAssignment)
				.SelectMany(profile => profile.Value).Where(section => section.Side1.Rail == side1Rail && section.Side2.Rail == side2Rail).ToList();
		}
	}
}
