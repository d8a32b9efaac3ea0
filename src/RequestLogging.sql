-- The module's tables, as the [EntityFieldDescription]s of the *Fields classes give them.
CREATE TABLE IF NOT EXISTS cms_request_log (
    id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    date_request DATETIME,
    date_request_end DATETIME,
    fk_session INTEGER,
    fk_account INTEGER,
    fk_request_host INTEGER,
    fk_request_url INTEGER,
    fk_request_url_referer INTEGER,
    fk_useragent INTEGER,
    statuscode INTEGER,
    method INTEGER,
    ajax BOOLEAN,
    accepts_cookies BOOLEAN,
    upload INTEGER,
    ipv4 INTEGER,
    fk_domain INTEGER,
    behind_proxy BOOLEAN
);

CREATE TABLE IF NOT EXISTS cms_request_host (
    id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    hostname VARCHAR(100),
    date_created DATETIME
);

CREATE TABLE IF NOT EXISTS cms_request_url (
    id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    url VARCHAR(400),
    date_created DATETIME
);

CREATE TABLE IF NOT EXISTS cms_request_referrer (
    id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    url VARCHAR(400) NOT NULL,
    date_created DATETIME
);

CREATE TABLE IF NOT EXISTS cms_useragent (
    id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    useragent VARCHAR(250) NOT NULL,
    ebrowser INTEGER,
    version INTEGER,
    crawler BOOLEAN,
    validated BOOLEAN,
    is_mobile BOOLEAN,
    date_created DATETIME,
    date_modified DATETIME
);

CREATE TABLE IF NOT EXISTS cms_request_blacklist (
    id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,
    ipv4 VARCHAR(19),
    date_created DATETIME,
    date_modified DATETIME
);
