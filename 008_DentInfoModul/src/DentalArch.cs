/*
 * Models one dental arch and stores it as XML. Each arch has 16 tooth slots, 16 optional segments,
 * a ScanMode and jaw-level flags. CreateDentalArchesFrom builds the upper, lower and optional
 * multi-case arches from a DentalDefinition by translating each ToothInfo through Apply. The
 * arches' derived classifications (scan type, antagonist checks, presentation counts) all read the
 * same tooth array. Save and Load hand the arch to DentalArchInfo, which writes one file per arch:
 * a Dental root carrying jaw attributes and an optional View2DInfo, plus one Dent element per
 * non-empty tooth. Save records the folder and file name so that ReSave and Discard3DPositions can
 * later rewrite the same file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using SO.Logging;
using BelvoVex;
using MelbeRix;
using TConvert = MelbeRix.TConvert;
using Segment = DentInfoModul.Segment;
using Tools;
using ScanModeling.Objects;
using ScanModeUtility = Tools.ScanModeUtility;


namespace DentInfoModul
{
    /// <summary>
    /// Diese Klasse enthaelt die Informationen eines Scanaufkommens.
    /// Es muss entschieden werden, ob der Scan Info auch alle Scans enthalten solle und
    /// somit die Scans + Infos verwaltet. Dann ist diese Klasse aber sehr ueberfrachtet, sonst
    /// wechselseitig von einander wissen -> ist viel schlimmer.
    /// Derzeit gibt es eine Scaninfo fuer einen OK,UK oder Registrat.
    /// </summary>
    public sealed class DentalArch
    {
        /// <summary>
        /// InitVars creates all 16 teeth, the segment array and a fresh ScanMode, so every arch has
        /// its full structure before any property is set.
        /// </summary>
        public DentalArch(JawType jawType) { InitVars(jawType); }

        /// <summary>
        /// Copies only the jaw type and each tooth's Type; names, flags, segments, 2D info and scan
        /// mode keep the InitVars defaults. Use Clone for a full copy.
        /// </summary>
        public DentalArch(DentalArch dentalArch)
            : this(dentalArch.JawType)
        {
            for (int i = 0; i < 16; i++)
            {
                GetSingleTooth(i).Type = dentalArch.GetSingleTooth(i).Type;
            }
        }
        /// <summary>
        /// Builds the arch set for a job. Both jaws take their CompleteJaw/CompleteJawFast mode
        /// from their own presentation mode, but the articulator name and all registration and
        /// scan-mode flags go on the upper jaw only. A third arch is created only for multi-case
        /// jobs.
        /// </summary>
        public static DentalArches CreateDentalArchesFrom(DentalDefinition dentalDefinition)
        {
            var upperJaw = new DentalArch(JawType.UpperJaw) { ArticulatorName = Tools.ScanModeUtility.ExternalArticulatorNameFromScanMode(dentalDefinition.ScanMode) };
            upperJaw.Scanmode.CompleteJaw = dentalDefinition.Jaws.Upper.PresentationMode == PresentationType.CompleteJaw;
            upperJaw.Scanmode.CompleteJawFast = dentalDefinition.Jaws.Upper.PresentationMode == PresentationType.CompleteJawFast;

            var lowerJaw = new DentalArch(JawType.LowerJaw);
            lowerJaw.Scanmode.CompleteJaw = dentalDefinition.Jaws.Lower.PresentationMode == PresentationType.CompleteJaw;
            lowerJaw.Scanmode.CompleteJawFast = dentalDefinition.Jaws.Lower.PresentationMode == PresentationType.CompleteJawFast;

            // Assumes both Teeth collections have 16 entries. Apply places each ToothInfo by its
            // own Index, not by the loop counter.
            for (int i = 0; i < 16; i++)
            {
                upperJaw.Apply(dentalDefinition.Jaws.Upper.Teeth[i]);
                lowerJaw.Apply(dentalDefinition.Jaws.Lower.Teeth[i]);
            }

            // Only one flag is set per scan mode, and always on upperJaw. For example,
            // RegistrationInArticulator sets both RegisterJaws and RegisterJawsWithArticulator,
            // while Registrat sets only RegisterJaws. Modes not listed leave every flag false.
            switch (dentalDefinition.ScanMode)
            {
                case ScanModeTypes.Registrat:
                    upperJaw.RegisterJaws = true;
                    break;
                case ScanModeTypes.RegistrationInArticulator:
                    upperJaw.RegisterJaws = true;
                    upperJaw.RegisterJawsWithArticulator = true;
                    break;

                case ScanModeTypes.SAM:
                case ScanModeTypes.JalroTra:
                case ScanModeTypes.Artex:
                case ScanModeTypes.Amann:
                case ScanModeTypes.Denar:
                case ScanModeTypes.DentalDynamicz:
                case ScanModeTypes.WhipMix:
                case ScanModeTypes.ScanPosCasformTCSpectrum:
                    upperJaw.UseFixatorOrArticulator = true;
                    break;

                case ScanModeTypes.TripleTray:
                    upperJaw.IsTripleTrayScan = true;
                    break;

                case ScanModeTypes.BalticDenture:
                    upperJaw.IsBalticDenture = true;
                    break;

                case ScanModeTypes.Natural:
                case ScanModeTypes.AllIn:
                    upperJaw.IsAllInScan = true;
                    break;

                case ScanModeTypes.FullImpressionInOcclusion:
                    upperJaw.IsFullImpressionInOcclusion = true;
                    break;


                default:
                    break;
            }

            DentalArch dentalArchMultiCase = null;
            // For multi-case jobs each holder slot maps to the tooth slot with the same index. A
            // slot marked IsToBeScanned becomes a simple coping named after that slot's patient.
            // Unmarked slots stay empty. For non-multi-case jobs the third arch passed on is null.
            if (dentalDefinition.ProjectType == DentalJobType.MultiCase)
            {
                dentalArchMultiCase = new DentalArch(JawType.MultiCase);
                for (int i = 0; i < dentalDefinition.Holder.SlotCount; i++)
                {
                    if (((ScanObject)dentalDefinition.Holder.GetSlot(i)).IsToBeScanned)
                    {
                        dentalArchMultiCase.GetSingleTooth(i).Type = eMType.emt_SIMPLECOPING;
                        dentalArchMultiCase.GetSingleTooth(i).Name = dentalDefinition.Holder.GetSlot(i).RelatedPatientName;
                    }
                }
            }
            return new DentalArches(upperJaw, lowerJaw, dentalArchMultiCase);
        }

        public bool IsAbutment
        {
            get { return m_teeth.Any(t => t.Abutment); }
        }

        public bool IsAllInScan { get; set; }

        /// <summary>
        /// True only when the arch has at least one tooth and every non-empty tooth is an
        /// antagonist. Neighbour or QB-antagonist teeth make this false, unlike
        /// ClassifiesAsAntagonistJaw.
        /// </summary>
        public bool IsOnlyAntagonist => !IsEmpty && m_teeth.All(t => t.Type == eMType.emt_EMPTY || t.Type == eMType.emt_ANTAGONIST);

        public bool IsBalticDenture { get; set; }
        public bool IsEmpty => m_teeth.All(t => t.Type == eMType.emt_EMPTY);

        public bool IsFullImpressionInOcclusion { get; set; }

        public bool IsGingiva => m_teeth.Any(t => t.Gingiva);

        /// <summary>
        /// True when antagonist teeth are mixed with at least one other non-empty type. An arch
        /// cannot be both partial and only-antagonist.
        /// </summary>
        public bool IsPartialAntagonist => !IsEmpty && !IsOnlyAntagonist && m_teeth.Any(t => t.Type == eMType.emt_ANTAGONIST);

        public bool IsSituScan
        {
            get { return m_teeth.Any(t => t.SituScan); }
        }

        public bool IsTripleTrayScan { get; set; }

        public bool IsWaxUp
        {
            get { return m_teeth.Any(t => t.WaxUp); }
        }

        public bool IsWaxupAccordingToType
        {
            get { return m_teeth.Any(t => t.Type == eMType.emt_WAXUP); }
        }

        public JawType JawType { get; set; }

        public bool RegisterJaws { get; set; }

        public bool RegisterJawsWithArticulator { get; set; }

        /// <summary>
        /// Information ueber die Lage der Zähne innerhalb des Kiefers.
        /// Wird aus Kompatibilitaetsgruenden auf null gesetzt,
        /// wenn der Kiefer nicht allen Kriterien fuer ein Segmentieren entspricht
        /// </summary>
        public View2DInfo Scan2DPositionInfo { get; set; }

        /// <summary>
        /// Information, ob der Kiefer komplett oder als Situscan
        /// erfasst wurde und ggf. noch waehrend der Erfassung veraendert wurde.
        /// </summary>
        public ScanMode Scanmode { get; set; }

        /// <summary>
        /// Information, ob der Kiefer komplett oder als Situscan
        /// erfasst wurde. Bei Progressbildern kann der Kiefer vollstaendig sein,
        /// dem Arztbefundmodul soll aber trotzdem etwas anderes zurueckgegeben werden.
        /// </summary>
        public DentalArchScanType ScanType { get; set; }

        public Segment[] Segments { get; set; }

        /// <summary>
        /// Flag, wenn ein Modul-Fixator Verwendung finden muss. Wenn kein Registrat erstellt werden muss.
        /// </summary>
        public bool UseFixatorOrArticulator { get; set; }

        public bool AnyToothOf(eMType type)
        {
            return m_teeth.Any(a => a.Type == type);
        }

        /// <summary>
        /// Derives the scan type in a fixed order of priority: a complete-jaw mode, then the fast
        /// mode, then the vestibular flag, then the first non-empty tooth from index 0 upward. For
        /// example, with teeth 0–2 empty, tooth 3 a wax-up and tooth 5 an antagonist, the result is
        /// WaxUp, because tooth 3 is reached first. An arch with only empty teeth gives None.
        /// </summary>
        public DentalArchScanType CalcScanType()
        {
            if (Scanmode.CompleteJaw)
            {
                return DentalArchScanType.CompleteJaw;
            }

            if (Scanmode.CompleteJawFast)
            {
                return DentalArchScanType.CompleteJawFast;
            }

            // Set only through SetVestibularDentalArchProperty. InitVars clears it again, so a
            // reload or a failed Load resets it.
            if (m_isVestibularDentalArch)
            {
                return DentalArchScanType.Antagonist;
            }

            for (int i = 0; i < 16; ++i)
            {
                switch (m_teeth[i].Type)
                {
                    case eMType.emt_ANTAGONIST:
                    case eMType.emt_REGISTRARTOOTHLESS:
                        return DentalArchScanType.Antagonist;

                    case eMType.emt_QB:
                        return DentalArchScanType.Bite;

                    case eMType.emt_WAXUP:
                    case eMType.emt_WAXUPPONTIC:
                        return DentalArchScanType.WaxUp;

                    case eMType.emt_SINGLESCAN:
                        return DentalArchScanType.None;

                    case eMType.emt_SEGMENT_GINGIVA:
                        return DentalArchScanType.Gingiva;

                    // Any non-empty type not listed above counts as a standard preparation and
                    // ends the scan.
                    default:
                        if (m_teeth[i].Type != eMType.emt_EMPTY)
                        {
                            return DentalArchScanType.Standard;
                        }

                        break;
                }
            }
            return DentalArchScanType.None;
        }

        /// <summary>
        /// Returns true only if at least one tooth is set and all set teeth are antagonist, QB
        /// antagonist or neighbour. An all-empty arch returns false, and the first other type
        /// returns false at once.
        /// </summary>
        public bool ClassifiesAsAntagonistJaw()
        {
            bool empty = true;

            for (int i = 0; i < 16; i++)
            {
                if (m_teeth[i].Type != eMType.emt_EMPTY)
                {
                    empty = false;
                    switch (m_teeth[i].Type)
                    {
                        case eMType.emt_ANTAGONIST:
                        case eMType.emt_QBANTAGONIST:
                        case eMType.emt_NEIGHBOUR:

                            break;
                        default:

                            return false;
                    }
                }
            }
            return !empty;
        }

        /// <summary>
        /// Deep copy of teeth, the two scan-mode flags, 2D position info and segments. Jaw-level
        /// flags such as RegisterJaws, ArticulatorName and ScanType, and the saved path, keep the
        /// InitVars defaults in the clone, so ReSave on the clone does nothing until it is saved.
        /// </summary>
        public DentalArch Clone()
        {
            var archClone = new DentalArch(JawType);

            for (int i = 0; i < 16; i++)
            {
                archClone.GetSingleTooth(i).Name = GetSingleTooth(i).Name;
                archClone.GetSingleTooth(i).Type = GetSingleTooth(i).Type;
                archClone.GetSingleTooth(i).Abutment = GetSingleTooth(i).Abutment;
                archClone.GetSingleTooth(i).Gingiva = GetSingleTooth(i).Gingiva;
                archClone.GetSingleTooth(i).WaxUp = GetSingleTooth(i).WaxUp;
                archClone.GetSingleTooth(i).SituScan = GetSingleTooth(i).SituScan;
                archClone.GetSingleTooth(i).ScanConnector = GetSingleTooth(i).ScanConnector;
                archClone.GetSingleTooth(i).SubStructure = GetSingleTooth(i).SubStructure;
                archClone.GetSingleTooth(i).ReconstructionType = GetSingleTooth(i).ReconstructionType;
                archClone.GetSingleTooth(i).PresentationMode = GetSingleTooth(i).PresentationMode;
                archClone.GetSingleTooth(i).ScanLayer = GetSingleTooth(i).ScanLayer;
            }
            // Only these two ScanMode flags are copied; the clone keeps its own fresh ScanMode
            // instance.
            archClone.Scanmode.CompleteJaw = Scanmode.CompleteJaw;
            archClone.Scanmode.CompleteJawFast = Scanmode.CompleteJawFast;

            if (Scan2DPositionInfo != null)
            {
                archClone.Scan2DPositionInfo = new View2DInfo(Scan2DPositionInfo);
            }

            // Segments are copied one by one through the Segment copy constructor. Null slots stay
            // null in the clone.
            for (int i = 0; i < 16; i++)
            {
                if (Segments[i] != null)
                {
                    archClone.Segments[i] = new Segment(Segments[i]);
                }
            }
            return archClone;
        }

        public bool ContainsPreparation(eMType type) => m_teeth.Any(tooth => tooth.Type == type);

        public bool ContainsReconstruction(ReconstructionType type)
            => m_teeth.Any(tooth => tooth.ReconstructionType == type);

        /// <summary>
        /// Copies only ReconstructionType, matching teeth by slot index. Source must have the same
        /// 16-slot layout, which every DentalArch has.
        /// </summary>
        public void CopyReconstructionTypesFrom(DentalArch source)
        {
            for (int i = 0; i < 16; i++)
            {
                GetSingleTooth(i).ReconstructionType = source.GetSingleTooth(i).ReconstructionType;
            }
        }

        /// <summary>
        /// Uses each tooth's own DoPresentation rule. CountTeethToBePresentedForAllIn instead asks
        /// DentalScanObject about the type and always leaves out neighbours.
        /// </summary>
        public int CountTeethToBePresented() => m_teeth.Count(tooth => tooth.DoPresentation);

        public int CountTeethToBePresentedForAllIn() =>
            m_teeth.Count(tooth => tooth.Type != eMType.emt_NEIGHBOUR && DentalScanObject.IsTypePresentation(tooth.Type));

        /// <summary>
        /// Fills Segments from index 0 with one entry per group. When the flag is false, only
        /// neighbour teeth are grouped with their connected teeth and every other tooth becomes a
        /// one-tooth segment. Entries past the last one written are not cleared.
        /// </summary>
        public void CreateSegments(bool bCreateSegmentsForAllToothTypes)
        {
            int start, end;
            int z = 0;

            // After each pass i is set to end and then incremented, so the next pass starts right
            // after the segment just made. For example, neighbours 0–2 connected give segment
            // (0,2), then i = 3; a lone tooth 3 gives (3,3), then i = 4.
            for (int i = 0; i < 16; i = end, i++)
            {
                SingleTooth current = GetSingleTooth(i);

                if (bCreateSegmentsForAllToothTypes || current.Type == eMType.emt_NEIGHBOUR)
                {
                    start = current.GetIndexOfFirstToothOfConnectedTeeth(true);
                    end = current.GetIndexOfLastToothOfConnectedTeeth(true);
                }
                else
                {
                    start = i;
                    end = i;
                }

                Segments[z++] = new Segment(start, end);
            }
        }

        /// <summary>
        /// Index is zero-based, 0 to 15. The array indexer throws for anything outside that range.
        /// </summary>
        public SingleTooth GetSingleTooth(int i)
        {
            return m_teeth[i];
        }

        /// <summary>
        /// Segmented teeth are left out here; HasSegmentToBePresented reports them separately.
        /// </summary>
        public List<SingleTooth> GetTeethForPresentation() => m_teeth.Where(x => x.DoPresentation && !x.IsSegmented()).ToList();

        public bool HasSegmentToBePresented()
        {
            for (int i = 0; i < 16; i++)
            {
                if (GetSingleTooth(i).IsSegmented() && GetSingleTooth(i).DoPresentation)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IncludesTeethToBePresented()
        {
            for (int i = 0; i < 16; i++)
            {
                if (GetSingleTooth(i).DoPresentation)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the arch to a blank state. It is also used by Load after a failure, so all
        /// fields, the saved path included, must be reset here.
        /// </summary>
        public void InitVars(JawType jawType)
        {
            Scanmode = new ScanMode();
            m_teeth = new SingleTooth[16];
            Segments = new Segment[16];

            for (int i = 0; i < 16; i++)
            {
                // Teeth carry one-based positions (slot 0 is position 1) and a reference back to
                // this arch.
                m_teeth[i] = new SingleTooth(i + 1, this);
            }

            InitPointsAndTypes();
            ScanType = DentalArchScanType.None;

            // With no path, ReSave does nothing until Save is called.
            m_path = null;
            m_xmlfile = null;

            JawType = jawType;
            UseFixatorOrArticulator = false;
            ArticulatorName = "";
            RegisterJaws = false;
            RegisterJawsWithArticulator = false;

            m_isVestibularDentalArch = false;
            IsTripleTrayScan = false;
            IsBalticDenture = false;
            IsAllInScan = false;
            IsFullImpressionInOcclusion = false;
        }

        public bool IsWithSubStructure()
        {
            return m_teeth.Any(tooth => tooth.SubStructure);
        }

        public bool IsWithTitanbase()
        {
            return m_teeth.Any(tooth => tooth.Type == eMType.emt_TITANBASE);
        }

        /// <summary>
        /// Reads jaw attributes first, then clears all tooth types, because the file lists only
        /// non-empty teeth. It then reads the teeth and recomputes ScanType from them. Any
        /// exception resets the arch to a blank arch with JawType.None instead of passing the error
        /// on.
        /// </summary>
        public void Load(FilePath pathToXML)
        {
            try
            {
                DentalArchInfo.ReadJawInfo(this, pathToXML);
                InitPointsAndTypes();
                DentalArchInfo.ReadToothInfo(m_teeth, pathToXML);
                ScanType = CalcScanType();
            }
            catch (Exception)
            {
                InitVars(JawType.None);
            }
        }

        /// <summary>
        /// Positions outside 0–15 return the text "wrong index" instead of throwing. Valid
        /// positions are labelled according to JawType.
        /// </summary>
        public string NameFromPosition(int pos)
        {
            if (pos < 0 || pos > 15)
            {
                return "wrong index";
            }
            return ToothNames.GetToothLabel(this.JawType, pos);
        }

        /// <summary>
        /// Returns the zero-based slot indices of every non-empty tooth. An empty arch gives an
        /// empty set.
        /// </summary>
        public HashSet<int> RemovableTeeth()
        {
            var removable = new HashSet<int>();
            for (int i = 0; i < 16; i++)
            {
                if (GetSingleTooth(i).Type != eMType.emt_EMPTY)
                {
                    removable.Add(i);
                }
            }
            return removable;
        }

        /// <summary>
        /// Writes the change to disk only when 2D info exists. ReSave then writes only if the arch
        /// was saved before.
        /// </summary>
        public void Discard3DPositions()
        {
            if (Scan2DPositionInfo != null)
            {
                Scan2DPositionInfo.Positions3D = null; // old data needs to be discarded
                ReSave();
            }
        }

        /// <summary>
        /// Rewrites the file from the last Save call. ScanType is not recomputed here.
        /// </summary>
        public void ReSave()
        {
            if (m_path != null)
            {
                SaveRaw(new FolderPath(m_path), m_xmlfile);
            }
        }

        /// <summary>
        /// Stores folder and base name for later ReSave calls and refreshes ScanType before
        /// writing. The xmlfile argument is given without the extension; SaveRaw adds ".xml".
        /// </summary>
        public void Save(string path, string xmlfile)
        {
            m_path = path;
            m_xmlfile = xmlfile;
            ScanType = CalcScanType();
            SaveRaw(new FolderPath(path), xmlfile);
        }

        public void SetVestibularDentalArchProperty()
        {
            m_isVestibularDentalArch = true;
        }

        /// <summary>
        /// Translates one preparation/reconstruction pair into a tooth type. The reconstruction
        /// chosen in the switch is only a default: any reconstruction other than Unknown replaces
        /// it afterwards. For example, a Veneer with Unknown keeps Veneer, while a Stump with
        /// ProvisionalCrown ends as type PROVISIONALCROWN with ProvisionalCrown.
        /// </summary>
        private void Apply(ToothInfo info)
        {
            SingleTooth tooth = m_teeth[info.Index];
            {
                switch (info.Preparation)
                {
                    case PreparationType.Void:
                        tooth.Type = eMType.emt_EMPTY;
                        break;

                    // The jaw comes from the ToothInfo itself, selecting upper or lower
                    // titanium-base types. Prosthetic teeth and other missing teeth get different
                    // types.
                    case PreparationType.MissingTooth:
                        if (info.Reconstruction == ReconstructionType.ProstheticTooth)
                        {
                            tooth.Type = info.IsUpperTooth() ? eMType.emt_TITANBASEUPPER : eMType.emt_TITANBASELOWER;
                            tooth.ReconstructionType = ReconstructionType.ProstheticTooth;
                        }
                        else
                        {
                            tooth.Type = info.IsUpperTooth() ? eMType.emt_TITANBASEUPPER_FC : eMType.emt_TITANBASELOWER_FC;
                            tooth.ReconstructionType = ReconstructionType.MissingTooth;
                        }
                        break;

                    case PreparationType.Stump:
                        if (info.Reconstruction == ReconstructionType.ProvisionalCrown)
                        {
                            tooth.Type = eMType.emt_PROVISIONALCROWN;
                        }
                        else
                        {
                            //Fuer nicht gesetzte Zaehne Variante SIMPLECOPING mit ReconstructionType AnatomicCrown anlegen
                            tooth.Type = eMType.emt_SIMPLECOPING;
                            tooth.ReconstructionType = ReconstructionType.AnatomicCrown;
                        }
                        break;

                    case PreparationType.Pontic:
                        if (info.Reconstruction == ReconstructionType.ProvisionalPontic)
                        {
                            tooth.Type = eMType.emt_PROVISIONALPONTIC;
                        }
                        else
                        {
                            tooth.Type = eMType.emt_PONTICCOPING;
                            tooth.ReconstructionType = ReconstructionType.AnatomicPontic;
                        }
                        break;

                    case PreparationType.InlayOnlay:
                        tooth.Type = eMType.emt_INLAY;
                        tooth.ReconstructionType = ReconstructionType.AnatomicInlay;
                        break;

                    case PreparationType.Veneer:
                        tooth.Type = eMType.emt_SIMPLECOPING;
                        tooth.ReconstructionType = ReconstructionType.Veneer;
                        break;

                    case PreparationType.Implant:
                        tooth.Type = eMType.emt_ANALOG;
                        tooth.ReconstructionType = ReconstructionType.AnatomicCrown;
                        tooth.Abutment = true;
                        break;

                    // HealthyTooth and bite-splint reconstructions keep their reconstruction for
                    // the override below. Any other reconstruction is forced to HealthyTooth
                    // first, but is then replaced by info.Reconstruction unless that is Unknown.
                    case PreparationType.Healthy:
                        switch (info.Reconstruction)
                        {
                            case ReconstructionType.HealthyTooth:
                                tooth.Type = eMType.emt_NEIGHBOUR;
                                break;
                            case ReconstructionType.BiteSplint:
                            case ReconstructionType.BiteSplintTooth:
                                tooth.Type = eMType.emt_BITESPLINT;
                                break;
                            default:
                                tooth.Type = eMType.emt_NEIGHBOUR;
                                tooth.ReconstructionType = ReconstructionType.HealthyTooth;
                                break;
                        }
                        break;

                    case PreparationType.Antagonist:
                        tooth.Type = eMType.emt_ANTAGONIST;
                        tooth.ReconstructionType = ReconstructionType.Antagonist;
                        break;

                    default:
                        System.Diagnostics.Debug.WriteLine("DentInfo: Unknown preparation");
                        break;
                }

                if (info.Reconstruction != ReconstructionType.Unknown)
                {
                    tooth.ReconstructionType = info.Reconstruction;
                }
                tooth.ScanConnector = info.Connector;
            }
            tooth.WaxUp = info.Waxup;
            tooth.SituScan = info.Situ;
            tooth.Gingiva = info.Gingiva;
            // falls implantat rot markieren
            tooth.Abutment = info.Preparation == PreparationType.Implant;
            tooth.SubStructure = info.Substructure;
        }

        /// <summary>
        /// Only resets tooth types. Names, flags and reconstruction types are left as they are.
        /// </summary>
        private void InitPointsAndTypes()
        {
            for (int i = 0; i < 16; i++)
            {
                GetSingleTooth(i).Type = eMType.emt_EMPTY;
                m_teeth[i].Type = eMType.emt_EMPTY;
            }
        }

        /// <summary>
        /// WriteJawInfo must run first, because it creates the file from scratch. WriteToothInfo
        /// then loads that file and adds the tooth elements to it.
        /// </summary>
        private void SaveRaw(FolderPath pathToProject, string xmlfile)
        {
            var file = new FilePath(pathToProject, xmlfile + ".xml");
            DentalArchInfo.WriteJawInfo(this, file);
            DentalArchInfo.WriteToothInfo(m_teeth, file);
        }

        public string ArticulatorName { get; set; } = string.Empty;

        /// <summary>
        /// Set by SetVestibularDentalArchProperty and checked by CalcScanType before any tooth.
        /// </summary>
        private bool m_isVestibularDentalArch;

        /// <summary>
        /// Folder and base file name from the last Save; both null until then.
        /// </summary>
        private string m_path;

        /// <summary>
        /// Always 16 entries, created in InitVars; slot i is the tooth at one-based position i + 1.
        /// </summary>
        private SingleTooth[] m_teeth;

        private string m_xmlfile;
    }

    /// <summary>
    /// XmlParser, der die DentalArch reads.
    /// </summary>
    static class DentalArchInfo
    {
        /// <summary>
        /// Reads the Dental root's attributes and the optional View2DInfo child into the arch.
        /// Tooth types are left to ReadToothInfo.
        /// </summary>
        public static void ReadJawInfo(DentalArch dentalArch, FilePath pathToXML)
        {
            XmlDocument doc = CreateXmlDocument(pathToXML);

            XmlNodeList dentalNodes = doc.GetElementsByTagName("Dental");
            if (dentalNodes == null)
            {
                throw new XmlException("No toothbow node found when parsen toothbow xml info");

            }

            // Only the first Dental element is read. Attributes other than ScanType and ScanMode
            // are ignored.
            XmlAttributeCollection xmlAttribColl = dentalNodes[0].Attributes;
            for (int i = 0; i < xmlAttribColl.Count; ++i)
            {
                string name = xmlAttribColl[i].Name; // Attributname
                string value = xmlAttribColl[i].Value; // Attributwert

                if (name.Equals("ScanType"))
                {
                    // Only "OK" maps to the upper jaw; any other value, including a file written
                    // for a multi-case or None arch, is read back as LowerJaw.
                    dentalArch.JawType = (value.Equals("OK")) ? JawType.UpperJaw : JawType.LowerJaw;
                }
                else if (name.Equals("ScanMode"))
                {
                    // A ScanMode string that cannot be parsed falls back to a default ScanMode
                    // instead of failing the whole load.
                    try
                    {
                        dentalArch.Scanmode = ScanMode.FromString(value);
                    }
                    catch
                    {
                        dentalArch.Scanmode = new ScanMode();
                    }
                }
            }

            // Searches for View2DInfo anywhere below the Dental root. If it is absent,
            // Scan2DPositionInfo keeps its current value.
            XmlNode node = doc.SelectSingleNode("Dental//View2DInfo");
            if (node != null)
            {
                dentalArch.Scan2DPositionInfo = View2DInfo.FromXml(new XmlNodeReader(node));
            }
        }

        /// <summary>
        /// Creates a new document, replacing any existing file, with a Dental root holding the jaw
        /// type, the scan mode string and, if present, the 2D position info.
        /// </summary>
        public static void WriteJawInfo(DentalArch dentalArch, FilePath pathToXML)
        {
            var xmlDoc = new XmlDocument();
            // quelle uk
            XmlElement root = xmlDoc.CreateElement("Dental");
            xmlDoc.AppendChild(root);

            XmlAttribute attrib = xmlDoc.CreateAttribute("ScanType");
            root.Attributes.Append(attrib);
            // Every jaw type other than UpperJaw is written as "UK".
            attrib.Value = (JawType.UpperJaw == dentalArch.JawType) ? "OK" : "UK";

            attrib = xmlDoc.CreateAttribute("ScanMode");
            root.Attributes.Append(attrib);

            attrib.Value = dentalArch.Scanmode.ToString();
            if (dentalArch.Scan2DPositionInfo != null)
            {
                // 2DInfo des Zahnbogens
                XmlDocumentFragment xmlDocFrag = xmlDoc.CreateDocumentFragment();
                StringBuilder xmlDocFragBuilder = new StringBuilder();
                // The XML declaration is left out because the text becomes the InnerXml of a
                // fragment, where a declaration is not allowed.
                using (XmlWriter writer = XmlWriter.Create(xmlDocFragBuilder, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    dentalArch.Scan2DPositionInfo.ToXml(writer);
                }
                xmlDocFrag.InnerXml = xmlDocFragBuilder.ToString();
                root.AppendChild(xmlDocFrag);
            }

            xmlDoc.Save(pathToXML.Path);
        }

        /// <summary>
        /// Sets each tooth named by a Dent element from its ScanObjectName and ScanConnector
        /// attributes. Teeth without a Dent element keep the type they already had, which Load sets
        /// to empty.
        /// </summary>
        public static void ReadToothInfo(SingleTooth[] tooth, FilePath pathToXML)
        {
            // These are declared outside the loop, so a Dent element without one of the attributes
            // reuses the value from the previous element.
            int index = -1;
            string member = "";
            int connectorFlag = 0;

            XmlDocument doc = CreateXmlDocument(pathToXML);
            XmlNodeList nl = doc.GetElementsByTagName("Dent");

            for (int y = 0; y < nl.Count; ++y)
            {
                XmlAttributeCollection xmlAttribColl = nl[y].Attributes;

                // Positionsindex
                for (int i = 0; i < xmlAttribColl.Count; ++i)
                {
                    string name = xmlAttribColl[i].Name; // Attributname
                    string value = xmlAttribColl[i].Value; // Attributwert

                    if (name.Equals("index"))
                    {
                        // The stored index is one-based, so "1" addresses slot 0.
                        index = Convert.ToInt16(value) - 1;
                    }
                    else if (name.Equals("ScanObjectName")) // Diverse Variablen laden
                    {
                        member = value;
                    }
                    else if (name.Equals("ScanConnector")) // Diverse Variablen laden
                    {
                        connectorFlag = Convert.ToInt32(value);
                    }
                }

                // Only a ScanConnector value of exactly 1 sets the connector flag.
                tooth[index].SetTypeFromString(member);
                tooth[index].ScanConnector = (connectorFlag == 1);
            }
        }

        /// <summary>
        /// Reopens the file written by WriteJawInfo and adds one Dent element per non-empty tooth,
        /// storing position, object name and connector flag as 1 or 0.
        /// </summary>
        public static void WriteToothInfo(SingleTooth[] tooth, FilePath pathToXML)
        {
            XmlDocument doc = CreateXmlDocument(pathToXML);
            // Muss OK-Teil noch angehaengt werden
            XmlNodeList dentalNodes = doc.GetElementsByTagName("Dental");

            // If the file has no Dental element, no teeth are added and the file is saved again
            // unchanged.
            if (dentalNodes.Count >= 1)
            {
                // Letztes Element in der Liste nehmen
                XmlNode pRoot = dentalNodes[dentalNodes.Count - 1];

                // Walks from slot 15 down and inserts each element before the current first child,
                // so the finished file lists teeth in ascending order ahead of any View2DInfo. For
                // example, inserting 15, then 9, then 2 leaves the order 2, 9, 15.
                for (int i = 15; i >= 0; --i)
                {
                    if (tooth[i].Type != eMType.emt_EMPTY)
                    {
                        XmlElement pTeil = doc.CreateElement("Dent");

                        // Locationnummer
                        XmlAttribute attributPos = doc.CreateAttribute("index");
                        attributPos.Value = TConvert.ToString(tooth[i].PosInx);
                        pTeil.SetAttributeNode(attributPos);

                        // Name Teil
                        XmlAttribute attributMember = doc.CreateAttribute("ScanObjectName");
                        attributMember.Value = tooth[i].GetObjName();
                        pTeil.SetAttributeNode(attributMember);

                        // Flag Verbindung
                        XmlAttribute attributFlag = doc.CreateAttribute("ScanConnector");
                        attributFlag.Value = Convert.ToString(tooth[i].ScanConnector ? 1 : 0);
                        pTeil.SetAttributeNode(attributFlag);

                        pRoot.InsertBefore(pTeil, pRoot.FirstChild);
                    }
                }
            }

            doc.Save(pathToXML.Path);
        }

        /// <summary>
        /// Loads the file from disk; a missing or malformed file throws, which Load catches.
        /// </summary>
        private static XmlDocument CreateXmlDocument(FilePath pathToXML)
        {
            var doc = new XmlDocument();
            doc.Load(pathToXML.Path);
            return doc;
        }
    }
}
