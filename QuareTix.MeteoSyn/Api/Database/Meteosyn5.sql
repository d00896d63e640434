-- The master database Meteosyn5.sdf, as the SQL Server Compact stand-in (stubs/SqlServerCe) reads
-- it: an SQLite file that the build makes from this script (QuareTix.MeteoSyn/MasterDatabase.targets).
-- Columns are those the queries and the POCOs (Location, Country, Bounding, DbVersion) use; text
-- columns compare as SQL Server Compact's nvarchar does (COLLATE NOCASE, see the stand-in).
-- The locations carry no weather file: GetLocation(LocationName) makes it through Meteonorm on first use.

CREATE TABLE Locations (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    WmoId nvarchar(20) COLLATE NOCASE,
    Name nvarchar(100) COLLATE NOCASE,
    Country nvarchar(3) COLLATE NOCASE,
    State nvarchar(100) COLLATE NOCASE,
    Alt float,
    TZone float,
    PCode nvarchar(20) COLLATE NOCASE,
    DSource nvarchar(100) COLLATE NOCASE,
    TStart int,
    TEnd int,
    GStart int,
    GEnd int,
    Gm float,
    Tm float,
    Fm float,
    FileName nvarchar(500) COLLATE NOCASE,
    P10 float,
    P90 float,
    GNearestStationStart int,
    GNearestStationEnd int,
    UncertaintyOfInterpolation float,
    ShareOfSatelliteData float,
    YearToYearVariability float,
    Lat float,
    Lon float
);

CREATE TABLE countries (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    wmo2 nvarchar(2) COLLATE NOCASE,
    wmo3 nvarchar(3) COLLATE NOCASE,
    deu nvarchar(100) COLLATE NOCASE,
    eng nvarchar(100) COLLATE NOCASE,
    fra nvarchar(100) COLLATE NOCASE,
    ita nvarchar(100) COLLATE NOCASE,
    esp nvarchar(100) COLLATE NOCASE,
    pol nvarchar(100) COLLATE NOCASE,
    rus nvarchar(100) COLLATE NOCASE,
    por nvarchar(100) COLLATE NOCASE,
    ces nvarchar(100) COLLATE NOCASE,
    tur nvarchar(100) COLLATE NOCASE
);

CREATE TABLE Bounding (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    West float,
    East float,
    North float,
    South float,
    Iso2 nvarchar(2) COLLATE NOCASE
);

CREATE TABLE DbVersion (
    ID uniqueidentifier NOT NULL PRIMARY KEY,
    Version nvarchar(20) COLLATE NOCASE,
    Description nvarchar(500) COLLATE NOCASE,
    DateApplied datetime
);

CREATE TABLE IrradiationUnit (
    Name nvarchar(4) COLLATE NOCASE
);

CREATE TABLE TemperatureUnit (
    Name nvarchar(4) NOT NULL COLLATE NOCASE
);

INSERT INTO DbVersion (ID, Version, Description, DateApplied) VALUES
('0b6f3c1e-2d4a-4f5b-9c8d-7e6f5a4b3c21', '2.0', 'New installation. (Updated , MeteoSyn 5.0)', '2025-01-01 00:00:00');

INSERT INTO countries (ID, wmo2, wmo3, deu, eng, fra, ita, esp, pol, rus, por, ces, tur) VALUES
('c0000001-0000-4000-8000-000000000001', 'DE', 'DEU', 'Deutschland', 'Germany', 'Allemagne', 'Germania', 'Alemania', 'Niemcy', 'Германия', 'Alemanha', 'Německo', 'Almanya'),
('c0000001-0000-4000-8000-000000000002', 'AT', 'AUT', 'Österreich', 'Austria', 'Autriche', 'Austria', 'Austria', 'Austria', 'Австрия', 'Áustria', 'Rakousko', 'Avusturya'),
('c0000001-0000-4000-8000-000000000003', 'CH', 'CHE', 'Schweiz', 'Switzerland', 'Suisse', 'Svizzera', 'Suiza', 'Szwajcaria', 'Швейцария', 'Suíça', 'Švýcarsko', 'İsviçre'),
('c0000001-0000-4000-8000-000000000004', 'FR', 'FRA', 'Frankreich', 'France', 'France', 'Francia', 'Francia', 'Francja', 'Франция', 'França', 'Francie', 'Fransa'),
('c0000001-0000-4000-8000-000000000005', 'IT', 'ITA', 'Italien', 'Italy', 'Italie', 'Italia', 'Italia', 'Włochy', 'Италия', 'Itália', 'Itálie', 'İtalya'),
('c0000001-0000-4000-8000-000000000006', 'ES', 'ESP', 'Spanien', 'Spain', 'Espagne', 'Spagna', 'España', 'Hiszpania', 'Испания', 'Espanha', 'Španělsko', 'İspanya'),
('c0000001-0000-4000-8000-000000000007', 'GB', 'GBR', 'Vereinigtes Königreich', 'United Kingdom', 'Royaume-Uni', 'Regno Unito', 'Reino Unido', 'Wielka Brytania', 'Великобритания', 'Reino Unido', 'Spojené království', 'Birleşik Krallık'),
('c0000001-0000-4000-8000-000000000008', 'US', 'USA', 'Vereinigte Staaten', 'United States', 'États-Unis', 'Stati Uniti', 'Estados Unidos', 'Stany Zjednoczone', 'США', 'Estados Unidos', 'Spojené státy', 'Amerika Birleşik Devletleri'),
('c0000001-0000-4000-8000-000000000009', 'NO', 'NOR', 'Norwegen', 'Norway', 'Norvège', 'Norvegia', 'Noruega', 'Norwegia', 'Норвегия', 'Noruega', 'Norsko', 'Norveç'),
('c0000001-0000-4000-8000-000000000010', 'CZ', 'CZE', 'Tschechien', 'Czechia', 'Tchéquie', 'Cechia', 'Chequia', 'Czechy', 'Чехия', 'Chéquia', 'Česko', 'Çekya'),
('c0000001-0000-4000-8000-000000000011', 'RO', 'ROU', 'Rumänien', 'Romania', 'Roumanie', 'Romania', 'Rumania', 'Rumunia', 'Румыния', 'Roménia', 'Rumunsko', 'Romanya'),
('c0000001-0000-4000-8000-000000000012', 'RS', 'SRB', 'Serbien', 'Serbia', 'Serbie', 'Serbia', 'Serbia', 'Serbia', 'Сербия', 'Sérvia', 'Srbsko', 'Sırbistan'),
('c0000001-0000-4000-8000-000000000013', 'BG', 'BGR', 'Bulgarien', 'Bulgaria', 'Bulgarie', 'Bulgaria', 'Bulgaria', 'Bułgaria', 'Болгария', 'Bulgária', 'Bulharsko', 'Bulgaristan'),
('c0000001-0000-4000-8000-000000000014', 'NZ', 'NZL', 'Neuseeland', 'New Zealand', 'Nouvelle-Zélande', 'Nuova Zelanda', 'Nueva Zelanda', 'Nowa Zelandia', 'Новая Зеландия', 'Nova Zelândia', 'Nový Zéland', 'Yeni Zelanda'),
('c0000001-0000-4000-8000-000000000015', 'HU', 'HUN', 'Ungarn', 'Hungary', 'Hongrie', 'Ungheria', 'Hungría', 'Węgry', 'Венгрия', 'Hungria', 'Maďarsko', 'Macaristan'),
('c0000001-0000-4000-8000-000000000016', 'AE', 'ARE', 'Vereinigte Arabische Emirate', 'United Arab Emirates', 'Émirats arabes unis', 'Emirati Arabi Uniti', 'Emiratos Árabes Unidos', 'Zjednoczone Emiraty Arabskie', 'Объединённые Арабские Эмираты', 'Emirados Árabes Unidos', 'Spojené Arabské Emiráty', 'Birleşik Arap Emirlikleri'),
('c0000001-0000-4000-8000-000000000017', 'IM', 'IMN', 'Isle of Man', 'Isle of Man', 'Île de Man', 'Isola di Man', 'Isla de Man', 'Wyspa Man', 'Остров Мэн', 'Ilha de Man', 'Ostrov Man', 'Man Adası');

INSERT INTO Bounding (ID, West, East, North, South, Iso2) VALUES
('b0000001-0000-4000-8000-000000000001', 5.87, 15.04, 55.06, 47.27, 'DE'),
('b0000001-0000-4000-8000-000000000002', 9.53, 17.16, 49.02, 46.37, 'AT'),
('b0000001-0000-4000-8000-000000000003', 5.96, 10.49, 47.81, 45.82, 'CH'),
('b0000001-0000-4000-8000-000000000004', -5.14, 9.56, 51.09, 41.33, 'FR'),
('b0000001-0000-4000-8000-000000000005', 6.63, 18.52, 47.09, 35.49, 'IT'),
('b0000001-0000-4000-8000-000000000006', -9.30, 4.33, 43.79, 36.00, 'ES'),
('b0000001-0000-4000-8000-000000000007', -8.65, 1.76, 60.86, 49.86, 'GB'),
('b0000001-0000-4000-8000-000000000008', -124.73, -66.95, 49.38, 24.52, 'US'),
('b0000001-0000-4000-8000-000000000009', 4.65, 31.08, 71.19, 57.96, 'NO'),
('b0000001-0000-4000-8000-000000000010', 12.09, 18.86, 51.06, 48.55, 'CZ'),
('b0000001-0000-4000-8000-000000000011', 20.26, 29.69, 48.27, 43.62, 'RO'),
('b0000001-0000-4000-8000-000000000012', 18.82, 23.01, 46.19, 42.23, 'RS'),
('b0000001-0000-4000-8000-000000000013', 22.36, 28.61, 44.22, 41.24, 'BG'),
('b0000001-0000-4000-8000-000000000014', 166.43, 178.55, -34.39, -47.29, 'NZ'),
('b0000001-0000-4000-8000-000000000015', 16.11, 22.90, 48.59, 45.74, 'HU'),
('b0000001-0000-4000-8000-000000000016', 51.58, 56.38, 26.08, 22.63, 'AE'),
('b0000001-0000-4000-8000-000000000017', -4.80, -4.31, 54.42, 54.04, 'IM');

-- Name "Kaliakra " keeps the trailing blank that the health scan asks for.
INSERT INTO Locations (ID, WmoId, Name, Country, State, Alt, TZone, PCode, DSource, TStart, TEnd, GStart, GEnd, Gm, Tm, Fm, FileName,
    P10, P90, GNearestStationStart, GNearestStationEnd, UncertaintyOfInterpolation, ShareOfSatelliteData, YearToYearVariability, Lat, Lon) VALUES
('a0000001-0000-4000-8000-000000000001', '', 'Berlin', 'DEU', 'Berlin', 34, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1060000, 10.0, 3.7, '', 0, 0, 2001, 2020, 0, 0, 0, 52.52, 13.40),
('a0000001-0000-4000-8000-000000000002', '', 'Hamburg', 'DEU', 'Hamburg', 6, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 980000, 9.6, 4.3, '', 0, 0, 2001, 2020, 0, 0, 0, 53.55, 9.99),
('a0000001-0000-4000-8000-000000000003', '', 'München', 'DEU', 'Bayern', 519, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1180000, 9.1, 2.8, '', 0, 0, 2001, 2020, 0, 0, 0, 48.14, 11.58),
('a0000001-0000-4000-8000-000000000004', '', 'Wien', 'AUT', 'Wien', 171, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1170000, 11.0, 3.5, '', 0, 0, 2001, 2020, 0, 0, 0, 48.21, 16.37),
('a0000001-0000-4000-8000-000000000005', '', 'Zürich', 'CHE', 'Zürich', 408, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1150000, 9.6, 2.5, '', 0, 0, 2001, 2020, 0, 0, 0, 47.38, 8.54),
('a0000001-0000-4000-8000-000000000006', '', 'Roma', 'ITA', 'Lazio', 21, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1600000, 15.8, 3.3, '', 0, 0, 2001, 2020, 0, 0, 0, 41.90, 12.50),
('a0000001-0000-4000-8000-000000000007', '', 'Madrid', 'ESP', 'Madrid', 667, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1750000, 14.9, 2.7, '', 0, 0, 2001, 2020, 0, 0, 0, 40.42, -3.70),
('a0000001-0000-4000-8000-000000000008', '', 'London', 'GBR', 'England', 11, 0, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1000000, 11.3, 4.2, '', 0, 0, 2001, 2020, 0, 0, 0, 51.51, -0.13),
('a0000001-0000-4000-8000-000000000009', '', 'Hammerfest', 'NOR', 'Finnmark', 10, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 650000, 2.5, 6.0, '', 0, 0, 2001, 2020, 0, 0, 0, 70.66, 23.68),
('a0000001-0000-4000-8000-000000000010', '', 'Praha', 'CZE', 'Praha', 235, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1080000, 9.5, 3.2, '', 0, 0, 2001, 2020, 0, 0, 0, 50.08, 14.44),
('a0000001-0000-4000-8000-000000000011', '', 'Bucuresti', 'ROU', 'Bucuresti', 70, 2, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1380000, 11.5, 2.5, '', 0, 0, 2001, 2020, 0, 0, 0, 44.43, 26.10),
('a0000001-0000-4000-8000-000000000012', '', 'Beograd', 'SRB', 'Beograd', 117, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1350000, 12.5, 2.4, '', 0, 0, 2001, 2020, 0, 0, 0, 44.79, 20.45),
('a0000001-0000-4000-8000-000000000013', '', 'Kaliakra ', 'BGR', 'Dobrich', 60, 2, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1520000, 12.5, 5.0, '', 0, 0, 2001, 2020, 0, 0, 0, 43.36, 28.47),
('a0000001-0000-4000-8000-000000000014', '', 'Turangi', 'NZL', 'Waikato', 370, 12, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1500000, 11.0, 3.0, '', 0, 0, 2001, 2020, 0, 0, 0, -38.99, 175.81),
('a0000001-0000-4000-8000-000000000015', '', 'Budapest', 'HUN', 'Budapest', 108, 1, '', 'Meteonorm 9.0', 2001, 2020, 2001, 2020, 1270000, 11.3, 2.9, '', 0, 0, 2001, 2020, 0, 0, 0, 47.50, 19.04);
