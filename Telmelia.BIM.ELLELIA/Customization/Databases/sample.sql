-- Sample content of an ELLELIA system catalogue (run after schema.sql).
-- Two suites: 1 "AL70 Window" (fixed glazing, panel and turn-tilt sashes, frames and mullions,
-- RAL colours, licensed for everyone) and 2 "AL75 Door" (door leaf with threshold, one foil,
-- demo-only, so it is protected unless the user is licensed).
-- Lengths are in millimetres; profile drawings are plain outlines.

-- Colours
INSERT INTO COLORS (ID, R, G, B) VALUES
    (1, 241, 240, 234),
    (2, 56, 62, 66),
    (3, 10, 10, 13),
    (4, 140, 100, 60);
INSERT INTO RAL (ID, COLOR) VALUES (9016, 1), (7016, 2), (9005, 3);
INSERT INTO TFoils (ID, BaseColorId, LogiKalFoilKey, DisplayName, Image, Filename) VALUES
    (1, 4, 2178001, 'Golden Oak', NULL, NULL);

-- Groups and filter parameters
INSERT INTO GROUP_DEFINITIONS (ID, NAME, PICTURE) VALUES (1, 'Windows', NULL), (2, 'Doors', NULL);
INSERT INTO PARAMETER_DEFINITIONS (ID, NAME) VALUES (1, 'Material'), (2, 'Depth');
INSERT INTO PARAMETERVALUE_DEFINITIONS (ID, NAME, DEFINITION_ID) VALUES
    (1, 'Aluminium', 1), (2, '70 mm', 2), (3, '75 mm', 2);

-- Suites
INSERT INTO TSystem (ID, RestrictionSetID, Name, Series, Series_mime, Picture, IsCurtainWall, Licensing, Alias, Material, PermanentGuid, RandomGuid) VALUES
    (1, 1, 'AL70 Window', 'AL70', 'QUw3MA==', NULL, 0, 2, 'AL70', 0, '6b1e3a52-0c4f-4d7e-9a51-2f3c8d9e7a10', 'c2d4e6f8-1a3b-4c5d-8e7f-9a0b1c2d3e4f'),
    (2, 3, 'AL75 Door', 'AL75', 'QUw3NQ==', NULL, 0, 1, 'AL75 Door', 0, '0e9d8c7b-6a5f-4e3d-b2c1-a0f9e8d7c6b5', '3f2e1d0c-9b8a-4765-a432-10fedcba9876');
INSERT INTO SYSTEM_GROUP_CONNECTION (SYSTEM_ID, GROUP_ID) VALUES (1, 1), (2, 2);
INSERT INTO SYSTEM_PARAMETERVALUE_CONNECTION (SYSTEM_ID, VALUE_ID) VALUES (1, 1), (1, 2), (2, 1), (2, 3);

-- Suite parameters (Key: DatabaseParameterType 1 Subseries, 36 SupplierShort, 37 SupplierFq, 38 Material)
INSERT INTO TSystemParameter (ID, Key, Value, Value_mime, SystemId) VALUES
    (1, 36, 'SMP', 'U01Q', 1),
    (2, 37, 'Sample Profiles', 'U2FtcGxlIFByb2ZpbGVz', 1),
    (3, 1, 'AL70', 'QUw3MA==', 1),
    (4, 38, 'Aluminium', 'QWx1bWluaXVt', 1),
    (5, 36, 'SMP', 'U01Q', 2),
    (6, 37, 'Sample Profiles', 'U2FtcGxlIFByb2ZpbGVz', 2),
    (7, 1, 'AL75', 'QUw3NQ==', 2),
    (8, 38, 'Aluminium', 'QWx1bWluaXVt', 2);

-- Sash types offered (DatabaseSashType -> SashType)
INSERT INTO TUsedSashTypes (SystemID, SashType, SubType) VALUES
    (1, 2, 3), (1, 3, 6), (1, 3, 7), (1, 3, 8), (1, 3, 9),
    (2, 2, 3), (2, 5, 17), (2, 5, 18);

-- Size limits: set 1 and 2 for suite 1 (set 2 on sash sides), set 3 for suite 2
INSERT INTO TRestrictions (ID, RestrictionSetID, SashType, SubType, MinimumWidth, MaximumWidth, MinimumHeight, MaximumHeight) VALUES
    (1, 1, 2, 3, 200, 3000, 200, 3000),
    (2, 1, 3, 6, 400, 1400, 500, 2400),
    (3, 1, 3, 7, 400, 1400, 500, 2400),
    (4, 2, 3, 6, 400, 1400, 500, 2400),
    (5, 2, 3, 7, 400, 1400, 500, 2400),
    (6, 2, 3, 8, 400, 1200, 500, 2400),
    (7, 2, 3, 9, 400, 1200, 500, 2400),
    (8, 3, 5, 17, 700, 1200, 1800, 2500),
    (9, 3, 5, 18, 700, 1200, 1800, 2500),
    (10, 3, 2, 3, 200, 3000, 200, 3000);

-- Profile joints (ProfileType 0 frame, 1 mullion, 2 sash; InsertionType 0 window, 1 door;
-- ConnectionType 0 mitre, 1 butt; PassingOrientation 0 vertical, 1 horizontal)
INSERT INTO CONNECTIONS (ID, SystemID, ProfileType, InsertionType, ConnectionType, PassingOrientation) VALUES
    (1, 1, 0, 0, 0, 0),
    (2, 1, 1, 0, 1, 1),
    (3, 1, 2, 0, 0, 0),
    (4, 2, 0, 1, 1, 0),
    (5, 2, 2, 1, 0, 0);

-- Fillings: suite 1 pairs a double glazing with a panel (SharedID 1); suite 2 has one glazing
INSERT INTO TFillings (ID, SystemID, Type, Construction, Psi_Value, U_Value, SharedID, Name) VALUES
    (1, 1, 1, '@4,4,@16', 0.04, 1.1, 1, 'Double glazing 4-16-4'),
    (2, 1, 2, '@24', 0.05, 0.9, 1, 'Panel 24'),
    (3, 2, 1, '@6,6,@16', 0.05, 1.2, -1, NULL);

-- Sections (SashLeft/SashRight: DatabaseSashType 1 frame, 2 fixed glazing, 3 window sash, 5 door)
INSERT INTO TSection (ID, SystemId, U_Value, Psi_Value, Favorite, SashLeft, SashRight, Orientation, GlassZLeft, GlassZRight, FLZMin, FLZMax, BZMin, BZMax, FRZMin, FRZMax, NotToMirror, DoubleCasement, BottomProfile, Mirrored, Symmetrical, FillingLeftID, FillingRightID, RailLeft, RailRight, RestrictionSetLeftID, RestrictionSetRightID, FL_A, EL_A, ER_A, LL_A, BL_A, BR_A, LR_A, FR_A, FL_I, EL_I, ER_I, LL_I, BL_I, BR_I, LR_I, FR_I, ZeroOffsetLA, ZeroOffsetRA, ZeroOffsetLI, ZeroOffsetRI, GL_A, GR_A, GR_I, GL_I) VALUES
    (1, 1, 1.6, 0.04, 1, 1, 2, 0, 0, 35, 0, 70, 0, 70, 0, 70, 0, 0, 0, 0, 0, 0, 1, 0, 0, 1, 1, 0, 0, 0, 0, 0, 60, 0, 0, 0, 0, 0, 0, 0, 60, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
    (2, 1, 1.6, 0.04, 0, 1, 2, 0, 0, 35, 0, 70, 0, 70, 0, 70, 0, 0, 0, 0, 0, 0, 2, 0, 0, 1, 1, 0, 0, 0, 0, 0, 60, 0, 0, 0, 0, 0, 0, 0, 60, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
    (3, 1, 1.7, 0.05, 4, 1, 3, 0, 0, 40, 0, 70, 0, 70, 0, 70, 0, 0, 0, 0, 0, 0, 1, 0, 0, 1, 2, 0, 0, -10, 0, 0, 50, 0, 70, 0, 0, -10, 0, 0, 50, 0, 70, 0, 0, 0, 0, 0, 0, 0, 0),
    (4, 1, 1.8, 0.04, 3, 2, 2, 0, 35, 35, 0, 70, 0, 70, 0, 70, 0, 0, 0, 0, 1, 1, 1, 0, 0, 1, 1, 0, 0, 0, 0, 40, 40, 0, 0, 0, 0, 0, 0, 40, 40, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
    (5, 1, 1.8, 0.05, 0, 2, 3, 0, 35, 40, 0, 70, 0, 70, 0, 70, 0, 0, 0, 0, 0, 1, 1, 0, 0, 1, 2, 0, 0, -10, 0, 40, 40, 0, 70, 0, 0, -10, 0, 40, 40, 0, 70, 0, 0, 0, 0, 0, 0, 0, 0),
    (6, 1, 1.9, 0.05, 0, 3, 3, 0, 40, 40, 0, 70, 0, 70, 0, 70, 0, 0, 0, 0, 1, 1, 1, 0, 0, 2, 2, 70, -10, -10, 0, 40, 40, 0, 70, 70, -10, -10, 0, 40, 40, 0, 70, 0, 0, 0, 0, 0, 0, 0, 0),
    (7, 2, 2.0, 0.06, 4, 1, 5, 0, 0, 40, 0, 75, 0, 75, 0, 75, 0, 0, 1, 0, 0, 0, 3, 0, 0, 3, 3, 0, 0, -10, 0, 0, 60, 0, 90, 0, 0, -10, 0, 0, 60, 0, 90, 0, 0, 0, 0, 0, 0, 0, 0),
    (8, 2, 1.7, 0.05, 1, 1, 2, 0, 0, 38, 0, 75, 0, 75, 0, 75, 0, 0, 0, 0, 0, 0, 3, 0, 0, 3, 3, 0, 0, 0, 0, 0, 70, 0, 0, 0, 0, 0, 0, 0, 70, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

-- Section parameters (Key 5 BaseProfile, 6/7 SashProfileLeft/Right, 18/19 GlassLeft/Right)
INSERT INTO TSectionParameter (ID, Key, Value, Value_mime, SectionId) VALUES
    (1, 5, '70.100', 'NzAuMTAw', 1),
    (2, 19, '4-16-4', 'NC0xNi00', 1),
    (3, 5, '70.100', 'NzAuMTAw', 2),
    (4, 5, '70.100', 'NzAuMTAw', 3),
    (5, 7, '70.300', 'NzAuMzAw', 3),
    (6, 5, '70.200', 'NzAuMjAw', 4),
    (7, 5, '70.200', 'NzAuMjAw', 5),
    (8, 7, '70.300', 'NzAuMzAw', 5),
    (9, 5, '70.200', 'NzAuMjAw', 6),
    (10, 6, '70.300', 'NzAuMzAw', 6),
    (11, 7, '70.300', 'NzAuMzAw', 6),
    (12, 5, '75.100', 'NzUuMTAw', 7),
    (13, 7, '75.300', 'NzUuMzAw', 7),
    (14, 5, '75.100', 'NzUuMTAw', 8);

-- Corner relations: within a suite every section may meet every section, on both of its sides
-- and on both sides of the other (Section1Left/Section2Left: 1 left side, 0 right side)
INSERT INTO TRelationLeftRight (Section1Id, Section1Left, Section2Id, Section2Left)
    SELECT a.ID, l.v, b.ID, r.v
    FROM TSection a JOIN TSection b ON a.SystemId = b.SystemId,
         (SELECT 0 AS v UNION SELECT 1) l, (SELECT 0 AS v UNION SELECT 1) r
    ORDER BY a.ID, l.v DESC, b.ID, r.v DESC;

-- Profile drawings: one closed outline each (last vertex = first), glass points, a glass separator in the mullion
INSERT INTO TBlock (ID, Name, Name_mime, Description) VALUES
    (1, '70.100', 'NzAuMTAw', 'Frame 70 mm'),
    (2, '70.200', 'NzAuMjAw', 'Mullion 70 mm'),
    (3, '70.300', 'NzAuMzAw', 'Sash 70 mm'),
    (4, '70.900', 'NzAuOTAw', 'Glazing bead 20 mm'),
    (5, '75.100', 'NzUuMTAw', 'Door frame 75 mm'),
    (6, '75.300', 'NzUuMzAw', 'Door leaf 75 mm'),
    (7, '75.500', 'NzUuNTAw', 'Threshold 20 mm');

INSERT INTO TPolyline (ID, BlockId, GlasPointSide, GlasPointNr) VALUES
    (1, 1, 0, 0),
    (2, 1, 2, 1),
    (3, 1, 2, 2),
    (4, 2, 0, 0),
    (5, 2, 1, 1),
    (6, 2, 1, 2),
    (7, 2, 2, 1),
    (8, 2, 2, 2),
    (9, 2, -1, 0),
    (10, 3, 0, 0),
    (11, 3, 2, 1),
    (12, 3, 2, 2),
    (13, 4, 0, 0),
    (14, 5, 0, 0),
    (15, 5, 2, 1),
    (16, 5, 2, 2),
    (17, 6, 0, 0),
    (18, 6, 2, 1),
    (19, 6, 2, 2),
    (20, 7, 0, 0);

INSERT INTO TVertex (ID, PolylineId, X, Y, DW) VALUES
    (1, 1, 0, 0, 0),
    (2, 1, 60, 0, 0),
    (3, 1, 60, 70, 0),
    (4, 1, 0, 70, 0),
    (5, 1, 0, 0, 0),
    (6, 2, 60, 24, 0),
    (7, 3, 60, 46, 0),
    (8, 4, -40, 0, 0),
    (9, 4, 40, 0, 0),
    (10, 4, 40, 70, 0),
    (11, 4, -40, 70, 0),
    (12, 4, -40, 0, 0),
    (13, 5, -40, 24, 0),
    (14, 6, -40, 46, 0),
    (15, 7, 40, 24, 0),
    (16, 8, 40, 46, 0),
    (17, 9, 0, 0, 0),
    (18, 9, 0, 70, 0),
    (19, 10, 0, 5, 0),
    (20, 10, 70, 5, 0),
    (21, 10, 70, 75, 0),
    (22, 10, 0, 75, 0),
    (23, 10, 0, 5, 0),
    (24, 11, 70, 29, 0),
    (25, 12, 70, 51, 0),
    (26, 13, 0, 50, 0),
    (27, 13, 20, 50, 0),
    (28, 13, 20, 70, 0),
    (29, 13, 0, 70, 0),
    (30, 13, 0, 50, 0),
    (31, 14, 0, 0, 0),
    (32, 14, 70, 0, 0),
    (33, 14, 70, 75, 0),
    (34, 14, 0, 75, 0),
    (35, 14, 0, 0, 0),
    (36, 15, 70, 27, 0),
    (37, 16, 70, 49, 0),
    (38, 17, 0, 0, 0),
    (39, 17, 90, 0, 0),
    (40, 17, 90, 75, 0),
    (41, 17, 0, 75, 0),
    (42, 17, 0, 0, 0),
    (43, 18, 90, 32, 0),
    (44, 19, 90, 54, 0),
    (45, 20, 0, 0, 0),
    (46, 20, 75, 0, 0),
    (47, 20, 75, 20, 0),
    (48, 20, 0, 20, 0),
    (49, 20, 0, 0, 0);

-- Blocks placed in sections (Side 0 main, 1 left, 2 right; ItemType: ProfileUsageType 1 main profile, 6 glazing bead, 8 sash profile, 9 bottom configuration)
INSERT INTO TBlockRef (ID, SectionId, BlockId, Side, ItemType, ScaleX, ScaleY, Angle, X0, Y0) VALUES
    (1, 1, 1, 0, 1, 1, 1, 0, 0, 0),
    (2, 1, 4, 2, 6, 1, 1, 0, 40, 0),
    (3, 2, 1, 0, 1, 1, 1, 0, 0, 0),
    (4, 2, 4, 2, 6, 1, 1, 0, 40, 0),
    (5, 3, 1, 0, 1, 1, 1, 0, 0, 0),
    (6, 3, 3, 2, 8, 1, 1, 0, 50, 0),
    (7, 3, 4, 2, 6, 1, 1, 0, 100, 0),
    (8, 4, 2, 0, 1, 1, 1, 0, 0, 0),
    (9, 4, 4, 1, 6, -1, 1, 0, -20, 0),
    (10, 4, 4, 2, 6, 1, 1, 0, 20, 0),
    (11, 5, 2, 0, 1, 1, 1, 0, 0, 0),
    (12, 5, 4, 1, 6, -1, 1, 0, -20, 0),
    (13, 5, 3, 2, 8, 1, 1, 0, 30, 0),
    (14, 6, 2, 0, 1, 1, 1, 0, 0, 0),
    (15, 6, 3, 1, 8, -1, 1, 0, -30, 0),
    (16, 6, 3, 2, 8, 1, 1, 0, 30, 0),
    (17, 7, 5, 0, 1, 1, 1, 0, 0, 0),
    (18, 7, 6, 2, 8, 1, 1, 0, 60, 0),
    (19, 7, 7, 0, 9, 1, 1, 0, 0, 0),
    (20, 8, 5, 0, 1, 1, 1, 0, 0, 0),
    (21, 8, 4, 2, 6, 1, 1, 0, 50, 0);

-- Simplified drawings (Level: LogiKalSimplificationLevel 1 One): the main profiles only
INSERT INTO TBlockRefSimplified (ID, SectionId, BlockId, Side, ItemType, ScaleX, ScaleY, Angle, X0, Y0, Level) VALUES
    (1, 1, 1, 0, 1, 1, 1, 0, 0, 0, 1),
    (2, 2, 1, 0, 1, 1, 1, 0, 0, 0, 1),
    (3, 3, 1, 0, 1, 1, 1, 0, 0, 0, 1),
    (4, 4, 2, 0, 1, 1, 1, 0, 0, 0, 1),
    (5, 5, 2, 0, 1, 1, 1, 0, 0, 0, 1),
    (6, 6, 2, 0, 1, 1, 1, 0, 0, 0, 1),
    (7, 7, 5, 0, 1, 1, 1, 0, 0, 0, 1),
    (8, 8, 5, 0, 1, 1, 1, 0, 0, 0, 1);

-- Suite 2 offers one foil, so it gets no RAL colours
INSERT INTO TFoilRelations (SystemId, FoilId) VALUES (2, 1);

-- Every profile drawing also stands at simplification levels 0 and 1 (the 3D exports read each level up to the bounding box).
INSERT INTO TBlockRefSimplified (SectionId, BlockId, Side, ItemType, ScaleX, ScaleY, Angle, X0, Y0, Level)
SELECT r.SectionId, r.BlockId, r.Side, r.ItemType, r.ScaleX, r.ScaleY, r.Angle, r.X0, r.Y0, l.Level
FROM TBlockRef r, (SELECT 0 AS Level UNION SELECT 1) l
WHERE NOT EXISTS (SELECT 1 FROM TBlockRefSimplified s
                  WHERE s.SectionId = r.SectionId AND s.BlockId = r.BlockId AND s.Side = r.Side AND s.ItemType = r.ItemType AND s.Level = l.Level);
